/*
 * Drives the nearby match scene through the runner and checks what it shows and which counters it
 * saves. Connect hosts, lets the peer join and runs the handshake. Each test then taps buttons,
 * sends or reads match messages, and checks the panels, texts, saved wins and losses, and reported
 * results. Manager rereads the singleton on every access, so a test that kept an older reference
 * can tell when the manager was rebuilt.
 */
using System.Linq;
using LostPolygon.AndroidBluetoothMultiplayer;
using UnityEngine;
using Xunit;

public class NearbyTests : MatchTest
{
    /// <summary>
    /// Not cached, so after the link drops a test sees the replacement manager rather than the one
    /// it started with.
    /// </summary>
    static NearByManager Manager { get { return NearByManager.Instance; } }

    // Hosts, the peer joins, and the handshake runs with this side first.
    static void Connect(int gold)
    {
        // The gold argument is the player's starting gold, which the boost tests spend from.
        Enter("NearbyScene", gold);
        Runner.Tap("BtnHost");
        NearbyLink.PeerConnects();
        Handshake(true);
    }

    /// <summary>
    /// Both rows take the same path and only isHost differs, so hosting and finding must lead to
    /// the same start panel once a peer arrives.
    /// </summary>
    [Theory]
    [InlineData("BtnHost", true)]
    [InlineData("BtnFind", false)]
    public void EitherButtonStartsTheLinkAndAPeerOpensTheStartPanel(string button, bool host)
    {
        Enter("NearbyScene", 0);

        Runner.Tap(button);

        Assert.True(NearbyLink.isStarted && NearbyLink.isHost == host);
        // Before any peer arrives, only the loading state and the disconnect button show, and both
        // start buttons are hidden.
        Assert.True(Shown("Loading") && Shown("BtnDisconnect") && !Shown("BtnHost") && !Shown("BtnFind"));
        NearbyLink.PeerConnects();
        Assert.True(Shown("PanelStart") && !Shown("PanelDiscovery"));
        Assert.Equal(("Player", "0"), (Text("MyId"), Text("MyGold")));
        Handshake(true);
        // After the handshake the rival's id appears and the turn timer starts at 30.
        Assert.Equal(("Rival", "30"), (Text("OpId"), Text("TextTimer")));
        Assert.True(Shown("MyTurn"));
        // The wind goes to the stage just made.
        Assert.True(Shown("WindParticle") && !Shown("NoWindParticle"));
    }

    [Fact]
    public void TheMatchRunsAsOnlineWithBoostsAtAHundred()
    {
        Connect(250);
        // Starting from 250, Item2 and Item1 each take 100, leaving 50. Item3 then costs more than
        // is left and opens the shop. Tapping Item1 again gives back 100 (to 150) and lowers the
        // reward from +400 to +300.
        Runner.Tap("Item2");
        Runner.Tap("Item1");
        Assert.Equal(("+400", "50"), (Text("TextRewardCoin"), Text("MyGold")));
        Runner.Tap("Item3");
        Assert.True(Shown("ShopPopup"));
        Runner.Tap("ShopCloseButton");
        Runner.Tap("Item1");
        Assert.Equal(("+300", "150"), (Text("TextRewardCoin"), Text("MyGold")));
        Ready();
        Assert.Equal(50, Static.s_goldCount);

        // Three shots from the left side, with the peer playing back after the first two using the
        // right character's health scaled to 0..1. The third shot ends the match.
        for (int i = 0; i < 3; i++)
        {
            Shoot("Left", true);
            if (i < 2)
            {
                Play(-3f, 1, Manager.m_rightCharacter.health / 100f);
            }
        }

        // The GAMEOVER sent to the peer carries the peer's result: a lose sent here goes with Win
        // shown on this side and one win reported.
        Assert.Equal("lose", Last("GAMEOVER")["Value"].str);
        Assert.True(Shown("Win"));
        Assert.Equal((1, 0), Reported());
        Runner.Tap("BtnRematch");
        // A rematch needs both sides: this side taps, and the peer answers YES and sends a profile
        // numbered one above ours.
        Send("REMATCH", "YES");
        int myNum = (int)Last("OPPROFILE")["OtherValue"]["myNum"].n;
        Send("OPPROFILE", "Rival", Profile(myNum + 1, 0, 1));
        Runner.Wait(1.2f);
        Assert.True(Shown("PanelStart") && Shown("BtnReady"));
        Restart();
        // The saved 50 plus the +300 reward shown before the match gives 350, and the win survives
        // the restart.
        Assert.Equal((350, 1), (Static.s_goldCount, MultiStatic.s_winCount));
    }

    [Fact]
    public void AGameOverHeardAfterTheMatchEndedCountsOnce()
    {
        Connect(100);
        Ready();
        Send("GAMEOVER", "win");

        // This GAMEOVER arrives after the first one already ended the match. Gold going from 100
        // to 200 and a single win show it was counted once.
        Send("GAMEOVER", "win");

        Assert.Equal(("200", "1"), (Static.s_goldCount.ToString(), MultiStatic.s_winCount.ToString()));
    }

    [Fact]
    public void TheLinkDroppingMidMatchIsAWinAndBeforeItANewSearch()
    {
        Connect(100);
        NearByManager first = Manager;
        // Dropping the link before Ready rebuilds the manager and returns to the search buttons
        // without scoring anything.
        Match.Leave();
        Runner.Wait(0.1f);
        Assert.NotSame(first, Manager);
        Assert.True(Shown("BtnHost") && !Shown("PanelStart"));

        Runner.Tap("BtnFind");
        NearbyLink.PeerConnects();
        Handshake(false);
        Ready();
        // The same drop after Ready counts as a win for the side left behind, with the
        // opponent-left text.
        Match.Leave();

        Assert.True(Shown("Win"));
        Assert.Equal("Opponent has left.", Text("TextResultDescript"));
        Assert.Equal(1, MultiStatic.s_winCount);
    }

    [Fact]
    public void GoingHomeMidMatchIsALossAndTheLinkDroppingThenIsNoWin()
    {
        Connect(100);
        Ready();

        // Going home ends the link, and its drop comes back to this side.
        Runner.Tap("BtnPause");
        Runner.Tap("BtnPauseHome");

        // The drop caused by going home does not also add a win: there is one loss, no win, and
        // one loss reported.
        Assert.Equal((0, 1), (MultiStatic.s_winCount, MultiStatic.s_loseCount));
        Assert.Equal((0, 1), Reported());
        Assert.False(NearbyLink.isStarted);
        Assert.True(Shown("BtnHost"));
    }

    [Fact]
    public void DisconnectEndsTheLinkAndTheSceneButtonsMove()
    {
        Connect(0);
        // BtnStartHome from the start panel, and BtnDisconnect while still searching, both stop
        // the link.
        Runner.Tap("BtnStartHome");
        Assert.False(NearbyLink.isStarted);
        Assert.True(Shown("BtnHost"));

        Runner.Tap("BtnHost");
        Runner.Tap("BtnDisconnect");
        Assert.False(NearbyLink.isStarted);
        Runner.Tap("BtnMulti");
        Assert.Equal("MultiScene", EngineHost.activeScene);
    }
}
