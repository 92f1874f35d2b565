/*
 * Plays multiplayer matches end to end against a scripted opponent: each test boots the game,
 * enters the match scene and answers what this side sent with JSON messages that Match.Deliver
 * hands in as if they came from the other device. MatchTest holds the shared moves (entering with
 * a given purse, the numbered handshake, readying, shooting and the opponent's shot) and reads
 * this side's output back from the room's or the nearby link's sent list. Runner.Wait after each
 * step lets frames run so coroutines and animations settle before the asserts. Saved results are
 * checked after Restart, so they count only if they reached the saved-data file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using LostPolygon.AndroidBluetoothMultiplayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives a match scene as a player, with the opponent's side played by delivering the messages
/// its device would send (Match.Deliver) in answer to what this side sent.
/// </summary>
public abstract class MatchTest : GameTest
{
    protected static RealTimeRoom Room { get { return PlayGamesPlatform.Instance.Room; } }

    protected static void Enter(string scene, int gold)
    {
        // The purse is saved before Boot so the game starts with it; the 0.1 s wait lets the scene
        // change finish.
        Static.s_goldCount = gold;
        Static.SaveUserData();
        Runner.Boot();
        GameManager.Instance.MoveScene(scene);
        Runner.Wait(0.1f);
    }

    // What this side sent, as the opponent reads it.
    protected static List<JSONObject> Sent()
    {
        // The nearby scene talks over the Bluetooth link and every other scene through the Play
        // Games room, so the list read depends on the active scene.
        IEnumerable<string> texts = EngineHost.activeScene == "NearbyScene"
            ? NearbyLink.sent.Select(m => m.text) : Room.sent.Select(m => m.text);
        return texts.Select(t => new JSONObject(t)).ToList();
    }

    protected static JSONObject Last(string type)
    {
        // This is the newest message of that type; Last throws if none was sent, which fails the
        // test.
        return Sent().Last(j => j["MessageType"].str == type);
    }

    protected static void Send(string type, string value, string other = null)
    {
        // Value is wrapped in quotes as a string, while other is inserted raw and so must already
        // be JSON; neither is escaped.
        Match.Deliver("{\"MessageType\":\"" + type + "\",\"Value\":\"" + value + "\"" + (other != null ? ",\"OtherValue\":" + other : "") + "}");
    }

    // The opponent's CONNECTED and profile; its number is just above or below ours.
    protected static void Handshake(bool meFirst, int map = 3, int wind = -2, string mapCount = "5")
    {
        Send("CONNECTED", mapCount);
        // The profile this side sent in answer to CONNECTED carries the number that decides who
        // leads.
        int myNum = (int)Last("OPPROFILE")["OtherValue"]["myNum"].n;
        // With meFirst the opponent takes myNum - 1, so this side holds the higher number and its
        // map and wind win (57 against 56, say); otherwise it takes myNum + 1.
        Send("OPPROFILE", "Rival", Profile(meFirst ? myNum - 1 : myNum + 1, map, wind));
    }

    protected static string Profile(int num, int map, int wind)
    {
        // The opponent has 4 wins and 2 losses, which the scene shows as OpWin and OpLose.
        return "{\"myNum\":" + num + ",\"mapNum\":" + map + ",\"windValue\":" + wind + ",\"animIndex\":1,\"animReverse\":false,"
            + "\"winCount\":4,\"loseCount\":2,\"pvpRank\":0,\"pvpPercent\":0,\"bodyIndex\":1,\"headIndex\":2,\"stickIndex\":1,"
            + "\"stickLevel\":1,\"bodyPosy\":0,\"countryCode\":\"kr\"}";
    }

    // The opponent's shot: the launch vector, the next turn's wind and its health fill.
    protected static void Play(float x, int wind, float health = 1f)
    {
        // x, y and h go as strings and w as a number; the 3.5 s wait lets the opponent's ball fly
        // and the turn come back.
        Match.Deliver("{\"MessageType\":\"PLAY\",\"Value\":{\"x\":\"" + x + "\",\"y\":\"4\",\"z\":\"0\",\"w\":" + wind + ",\"h\":\"" + health + "\"}}");
        Runner.Wait(3.5f);
    }

    // Both sides ready; the start panel's animations run and the match begins.
    protected static void Ready(string items = "false")
    {
        Runner.Tap("BtnReady");
        // This side is ready first, then the opponent's READY names its chosen boosts; items is
        // raw JSON such as true.
        Send("READY", "YES", "{\"selectItem1\":" + items + ",\"selectItem2\":false,\"selectItem3\":false}");
        Runner.Wait(2.5f);
    }

    // This player's shot, which the host reports as hitting the other character or not.
    protected static void Shoot(string left, bool hit)
    {
        // A drag from (500, 500) back to (400, 450) on screen launches the ball, and the 0.4 s
        // wait lets it fly before any hit is raised.
        Runner.Drag(new Vector3(500f, 500f, 0f), new Vector3(400f, 450f, 0f));
        Runner.Wait(0.4f);
        if (hit)
        {
            // The host raises OnCollisionEnter between this side's ball and the other side's
            // character, for example LeftBall on RightCharacter.
            Runner.Hit(left == "Left" ? "RightCharacter" : "LeftCharacter", left + "Ball", "OnCollisionEnter");
        }
        Runner.Wait(3f);
    }

    // The pvp board row the leaderboard server holds for this player: win and lose.
    protected static (int, int) Reported()
    {
        List<PlayerScoreData> rows = null;
        // The condition never holds, so this runs a full 0.3 s of frames and lets a record posted
        // at the match's end reach the server before it is read.
        EngineHost.RunUntil(() => false, 0.3f);
        // rows stays null until the callback runs, and RunUntil waits up to 5 s for it.
        WebManager.Instance.LoadPvpLeaderboard("local-player", 10, (r, my) => rows = r, () => { });
        Assert.True(EngineHost.RunUntil(() => rows != null, 5f));
        // Single also checks that the server holds exactly one row for this player.
        PlayerScoreData row = rows.Single(r => r.id == "local-player");
        return (row.win, row.lose);
    }
}

public class MatchTests : MatchTest
{
    static MultiManager Manager { get { return MultiManager.Instance; } }

    [Fact]
    public void TheSceneSignsInAndMatchesAndAnInvitationNotAcceptedRestartsMatchmaking()
    {
        Stubs.ServiceSettings.signInRefuses = true;
        // Sign-in is refused only while booting, so the game starts signed out and the multi scene
        // must sign in by itself.
        Runner.Boot();
        Stubs.ServiceSettings.signInRefuses = false;
        Assert.False(Social.localUser.authenticated);

        GameManager.Instance.MoveScene("MultiScene");
        Runner.Wait(0.1f);

        Assert.True(Social.localUser.authenticated && Room.connected);
        // This side announces 5 maps in its CONNECTED.
        Assert.Equal("5", Last("CONNECTED")["Value"].str);
        MultiManager first = Manager;

        // An invitation delivered with false is not accepted: the scene is rebuilt with a new
        // MultiManager and matchmaking runs again while the invitation waits in the inbox.
        Room.DeliverInvitation("invite", false);
        Runner.Wait(0.2f);

        Assert.NotSame(first, Manager);
        Assert.True(Room.connected);
        Assert.Single(Room.inbox);
    }

    [Fact]
    public void AnInvitationAcceptedJoinsTheInvitersRoom()
    {
        Enter("MultiScene", 0);
        int sent = Room.sent.Count;
        MultiManager first = Manager;

        // This console command accepts an invitation by itself, and the same manager joins that
        // room and sends a fresh CONNECTED.
        Runner.Execute("invite auto", TextWriter.Null);
        Runner.Wait(0.1f);

        Assert.Same(first, Manager);
        Assert.True(Room.connected);
        Assert.Empty(Room.inbox);
        // Skip(sent) looks only at messages sent after the invitation.
        Assert.Contains(Sent().Skip(sent), j => j["MessageType"].str == "CONNECTED");
    }

    [Theory]
    [InlineData("BtnInvite")]
    [InlineData("BtnInbox")]
    public void TheInvitationPanelFormsARoomWithTheInvitedOpponent(string button)
    {
        Enter("MultiScene", 0);
        Runner.Tap("BtnInviteFriends");
        Runner.Wait(2f);
        // Opening the invitation panel alone forms no room.
        Assert.False(Room.connected);
        // Without auto the invitation waits for the tapped button, and either button joins the
        // room.
        Runner.Execute("invite", TextWriter.Null);
        Runner.Tap(button);
        Runner.Wait(0.1f);

        Assert.True(Room.connected);
        Handshake(true);
        Assert.Equal("Rival", Text("OpId"));
    }

    [Fact]
    public void AfterAnInvitedOpponentLeavesTheNextPairsAndReadiesAfresh()
    {
        Enter("MultiScene", 300);
        Runner.Tap("BtnInviteFriends");
        Runner.Wait(2f);
        // Two rounds with an invited opponent; in the first the opponent leaves after this side is
        // ready and before it answers.
        for (int i = 0; i < 2; i++)
        {
            Runner.Tap("BtnInvite");
            Runner.Wait(0.1f);
            // The opponent's CONNECTED comes three times before its profile.
            Send("CONNECTED", "5");
            Send("CONNECTED", "5");
            Handshake(true);
            Assert.Equal("Rival", Text("OpId"));
            Runner.Tap("Item1");
            Runner.Tap("BtnReady");
            if (i == 0)
            {
                Match.Leave();
                Runner.Wait(0.2f);
            }
        }

        Assert.Equal(2, Sent().Count(j => j["MessageType"].str == "READY"));
        // From 300 gold, one boost and the ready leave 150 shown and a reward of +300; the first
        // round's spending is not added on top, since that match never began.
        Assert.Equal(("+300", "150"), (Text("TextRewardCoin"), Text("MyGold")));
        Send("READY", "YES", "{\"selectItem1\":false,\"selectItem2\":false,\"selectItem3\":false}");
        Runner.Wait(2.5f);
        // The gold is spent and saved only once the opponent is ready too, so 150 remains after a
        // restart.
        Restart();
        Assert.Equal(150, Static.s_goldCount);
    }

    [Fact]
    public void AnErrorInACommandIsPrintedAndTheNextRuns()
    {
        string commands = Path.Combine(m_folder, "commands.txt");
        // The first command fails, yet show still runs and prints [Main], and quit ends the run.
        File.WriteAllLines(commands, new[] { "opponent hello", "show", "quit" });
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Program.Main(new[] { commands });
        }
        finally
        {
            // The console is restored even if Main throws, so later output does not go into this
            // buffer.
            Console.SetOut(console);
        }
        Assert.Contains("error: ", output.ToString());
        Assert.Contains("[Main]", output.ToString());
    }

    [Fact]
    public void TheHandshakeSettlesOnTheHigherNumbersMapAndWindAndShowsTheOpponent()
    {
        Static.s_curCharacterPosY = -100;
        Enter("MultiScene", 0);

        Handshake(true, 4, -2);

        JSONObject mine = Last("OPPROFILE")["OtherValue"];
        // This side's number is higher, so the stage is named after its own map; mapNum 7, for
        // example, gives a name starting Multi_map_007(.
        Assert.StartsWith(string.Format("Multi_map_{0:000}(", (int)mine["mapNum"].n), Manager.m_loadStage.name);
        Assert.Equal((int)mine["windValue"].n, Manager.GetWindValue());
        // The higher number plays the left character and shoots first.
        Assert.True(Manager.m_leftCharacter.isMyCharacter && !Manager.m_rightCharacter.isMyCharacter);
        Assert.True(Shown("MyTurn") && !Shown("OpTurn"));
        // The opponent's 4 wins and 2 losses come from Profile, and the turn timer starts at 30.
        Assert.Equal(("Rival", "4", "2", "30"), (Text("OpId"), Text("OpWin"), Text("OpLose"), Text("TextTimer")));
        // The new stage shows the wind, and a body with no offset (-100) keeps its place.
        Assert.True(Shown("WindParticle") && !Shown("NoWindParticle"));
        Assert.Equal(0f, Manager.m_leftCharacter.m_body.transform.parent.localPosition.y);
        Runner.Wait(10f);
        // Ten seconds of frames take the timer from 30 to 20, one step a second.
        Assert.Equal("20", Text("TextTimer"));
    }

    [Fact]
    public void TheLowerNumberTakesTheOpponentsSettingsAndATieDrawsAgain()
    {
        Enter("MultiScene", 0);
        Send("CONNECTED", "5");
        int myNum = (int)Last("OPPROFILE")["OtherValue"]["myNum"].n;

        Send("OPPROFILE", "Rival", Profile(myNum, 2, 3));
        // An equal number is a tie: no stage loads, and the opponent's next CONNECTED starts a new
        // draw.
        Assert.Null(Manager.m_loadStage);

        Send("CONNECTED", "5");
        int newNum = (int)Last("OPPROFILE")["OtherValue"]["myNum"].n;
        Send("OPPROFILE", "Rival", Profile(newNum + 1, 2, 3));

        // Now the opponent is one higher, so its map 2 and wind 3 are used and this side plays the
        // right character and waits for the opponent's turn.
        Assert.StartsWith("Multi_map_002(", Manager.m_loadStage.name);
        Assert.Equal(3, Manager.GetWindValue());
        Assert.True(Manager.m_rightCharacter.isMyCharacter && Shown("OpTurn"));
    }

    [Fact]
    public void WithMoreMapsTheOpponentSendsNoMapAndThisSideKeepsItsOwn()
    {
        Enter("MultiScene", 0);
        Send("CONNECTED", "7");
        JSONObject mine = Last("OPPROFILE")["OtherValue"];
        // The opponent has 7 maps against this side's 5, and its profile leaves out map and wind
        // while carrying the higher number; this side still uses its own map and wind.
        Send("OPPROFILE", "Rival", "{\"myNum\":" + ((int)mine["myNum"].n + 1) + ",\"bodyIndex\":0,\"headIndex\":0,\"stickIndex\":0,\"stickLevel\":0,\"bodyPosy\":0,\"countryCode\":\"kr\"}");

        Assert.StartsWith(string.Format("Multi_map_{0:000}(", (int)mine["mapNum"].n), Manager.m_loadStage.name);
        Assert.Equal((int)mine["windValue"].n, Manager.GetWindValue());
    }

    [Fact]
    public void BoostsRaiseTheRewardAndBothReadySpendTheGold()
    {
        Enter("MultiScene", 300);
        Handshake(true);

        Runner.Tap("Item1");
        Runner.Tap("Item2");
        Runner.Tap("Item3");
        // From 300 gold, three boosts show 150 and raise the reward to +500, 100 more for each
        // boost; ready then shows 50.
        Assert.Equal(("+500", "150"), (Text("TextRewardCoin"), Text("MyGold")));
        Runner.Tap("BtnReady");
        Assert.Equal("50", Text("MyGold"));
        JSONObject ready = Last("READY")["OtherValue"];
        Assert.True(ready["selectItem1"].b && ready["selectItem2"].b && ready["selectItem3"].b);
        // Nothing is saved yet, and the purse stays 300 until the opponent is ready.
        Assert.Equal(300, Static.s_goldCount);

        Send("READY", "YES", "{\"selectItem1\":true,\"selectItem2\":false,\"selectItem3\":false}");
        Runner.Wait(2.5f);

        Assert.False(Shown("PanelStart"));
        // This side plays left with all three boosts, and the opponent plays right with only its
        // first.
        Assert.True(Shown("LeftItem3") && Shown("RightItem1") && !Shown("RightItem2"));
        Restart();
        Assert.Equal(50, Static.s_goldCount);
    }

    [Fact]
    public void AShortPurseRefusesTheBoostOrReadyWithTheShop()
    {
        Enter("MultiScene", 120);
        Handshake(true);
        Runner.Tap("Item1");
        Runner.Tap("Item2");

        Runner.Tap("Item3");

        // 120 gold covers two boosts (20 left shown); the third is refused, its toggle turns back
        // off and the shop opens.
        Assert.True(Shown("ShopPopup"));
        Assert.False(Runner.Find("Item3").GetComponent<Toggle>().isOn);
        Assert.Equal(("+400", "20"), (Text("TextRewardCoin"), Text("MyGold")));
        Runner.Tap("ShopCloseButton");
        Runner.Tap("Item2");
        // Dropping the second boost gives its 50 back (70 shown), which is still short of what
        // ready takes, so ready opens the shop and sends no READY.
        Assert.Equal(("+300", "70"), (Text("TextRewardCoin"), Text("MyGold")));

        Runner.Tap("BtnReady");

        Assert.True(Shown("ShopPopup"));
        Assert.DoesNotContain(Sent(), j => j["MessageType"].str == "READY");
    }

    [Fact]
    public void ShotsGoAsPlayAndTheOpponentsPlayGivesTheTurnBack()
    {
        Enter("MultiScene", 100);
        Handshake(true, 1, -1);
        Ready();

        Shoot("Left", false);

        JSONObject play = Last("PLAY")["Value"];
        // The launch goes up and toward the opponent's side.
        Assert.True(float.Parse(play["x"].str) > 0f && float.Parse(play["y"].str) > 0f);
        Assert.True(Shown("OpTurn") && !Shown("MyTurn"));
        // The shot plays one of the map's animations, forward or reversed.
        string[] names = Manager.m_loadStage.GetComponent<MultiSceneManager>().m_animationName;
        Assert.Contains(Manager.m_loadStage.GetComponent<Animator>().state.Replace("_R", ""), names);
        int next = (int)play["w"].n;
        // The w in this side's PLAY is the next turn's wind, and it is already applied as the x of
        // gravity.
        Assert.Equal(next, (int)Physics.gravity.x);

        Play(-3f, 2);

        Assert.True(Shown("MyTurn") && !Shown("OpTurn"));
        // The opponent's w of 2 becomes gravity.x, and only Wind2 shows.
        Assert.Equal(2f, Physics.gravity.x);
        Assert.True(Shown("Wind2") && !Shown("Wind3"));

        Runner.Tap("BtnEmoticon1");
        Send("EMOTICON", "2");
        Assert.True(Shown("LeftEmoticon1") && Shown("RightEmoticon2"));
        // Each side's emoticon shows on its own character; this side sends its button's number as
        // a string.
        Assert.Equal("1", Last("EMOTICON")["Value"].str);
    }

    [Fact]
    public void ZeroHealthEndsTheMatchOncePaysTheWinnerAndReportsTheRecord()
    {
        Enter("MultiScene", 150);
        Handshake(true);
        Runner.Tap("Item2");
        Ready();

        for (int i = 0; i < 3; i++)
        {
            Shoot("Left", true);
            if (i < 2)
            {
                // Three hits bring the right character to zero health; after each of the first
                // two, the opponent answers with its health fill, health / 100, so 60 goes as 0.6.
                Play(-3f, 1, Manager.m_rightCharacter.health / 100f);
            }
        }

        Assert.Equal(0f, Manager.m_rightCharacter.health);
        // GAMEOVER carries the opponent's outcome, so this side's win sends lose.
        Assert.Equal("lose", Last("GAMEOVER")["Value"].str);
        Assert.True(Shown("PanelResult") && Shown("Win") && !Shown("Lose"));
        // 150 gold less the boost and ready leaves 0; the winner earns +300, that is 200 plus 100
        // for the boost, so the result shows 300.
        Assert.Equal("+300", Text("TextGoldWinMe"));
        Send("GAMEOVER", "win");
        Runner.Wait(3f);
        // The opponent's 2 losses become 3, and the opponent's GAMEOVER does not make this side
        // send a second one.
        Assert.Equal(("300", "1", "3"), (Text("ResultMyGold"), Text("ResultMyWin"), Text("ResultOpLose")));
        Assert.Single(Sent(), j => j["MessageType"].str == "GAMEOVER");
        Assert.Equal((1, 0), Reported());
        // Both the 300 gold and the win were saved.
        Restart();
        Assert.Equal((300, 1), (Static.s_goldCount, MultiStatic.s_winCount));
    }

    // The opponent's side saw its character fall first: this side is told it lost.
    static void LoseMatch()
    {
        Enter("MultiScene", 100);
        Handshake(true);
        Ready();
        Send("GAMEOVER", "lose");
        Runner.Wait(1.5f);
    }

    [Fact]
    public void RematchBothWaysStartsANewHandshake()
    {
        LoseMatch();
        // The loser's +200 has no boost added.
        Assert.Equal("+200", Text("TextGoldWinYou"));

        Runner.Tap("BtnRematch");
        // The request stays open until the opponent's answer arrives.
        Assert.Equal("Waiting for opponent's response", Text("TextResultDescript"));
        Send("REMATCH", "YES");

        // The opponent's YES makes this side send a second profile, which starts a new number
        // draw.
        Assert.Equal(2, Sent().Count(j => j["MessageType"].str == "OPPROFILE"));
        int myNum = (int)Last("OPPROFILE")["OtherValue"]["myNum"].n;
        Send("OPPROFILE", "Rival", Profile(myNum + 1, 0, 1));
        Runner.Wait(1.2f);
        Assert.True(Shown("PanelStart") && !Shown("PanelResult") && Shown("BtnReady"));
        // The timer is back at 30, and this side's loss counts as 1.
        Assert.Equal(("30", "1"), (Text("TextTimer"), Text("MyLose")));
    }

    [Fact]
    public void NoFromTheOpponentLeavesOnlyHomeAndFind()
    {
        LoseMatch();

        Send("REMATCH", "NO");

        Assert.Equal("Opponent has left.", Text("TextResultDescript"));
        // After the opponent's NO only home and a new search are offered.
        Assert.True(Shown("BtnResultHome") && Shown("BtnResultFind") && !Shown("BtnRematch"));
        Runner.Tap("BtnResultHome");
        Runner.Wait(1.2f);
        Assert.Equal("Main", EngineHost.activeScene);
        // The last REMATCH this side sent is NO.
        Assert.Equal("NO", Last("REMATCH")["Value"].str);
    }

    [Fact]
    public void AnOpponentLeavingBeforeTheMatchStartsANewSearch()
    {
        Enter("MultiScene", 100);
        Handshake(true);
        MultiManager first = Manager;

        // The opponent leaves before the match begins: a new manager replaces the old one and the
        // search starts again.
        Match.Leave();
        Runner.Wait(0.2f);

        Assert.NotSame(first, Manager);
        Assert.True(Room.connected && Shown("MyFinding"));
    }

    [Fact]
    public void AnOpponentLeavingMidMatchIsAWin()
    {
        Enter("MultiScene", 100);
        // With false the opponent's number is higher, so it shoots first.
        Handshake(false);
        Ready();

        Match.Leave();

        Assert.True(Shown("Win"));
        Assert.Equal("Opponent has left.", Text("TextResultDescript"));
        // The win is counted in memory at once.
        Assert.Equal(1, MultiStatic.s_winCount);
    }

    [Fact]
    public void PausingTheAppMidMatchIsALoss()
    {
        Enter("MultiScene", 100);
        Handshake(false);
        Ready();

        // Pausing the app counts as leaving: this side loses, and the loss is saved.
        EngineHost.Broadcast("OnApplicationPause", true);

        Assert.True(Shown("Lose"));
        Assert.Equal("Opponent has left.", Text("TextResultDescript"));
        Restart();
        Assert.Equal(1, MultiStatic.s_loseCount);
    }

    [Fact]
    public void TheBluetoothButtonOpensTheNearbyScene()
    {
        Enter("MultiScene", 0);
        Runner.Tap("BtnBluetooth");
        // The scene changes at the tap, before any frame runs.
        Assert.Equal("NearbyScene", EngineHost.activeScene);
    }
}
