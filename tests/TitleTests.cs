/*
 * Checks the title's start-up and its server-backed parts. The saved gold, endless best and versus
 * record show first, then give way once reports sent through Report come back as ranks. Endless
 * and Versus build those reports as JSON with a fixed country and the upper-cased id as the name,
 * and the id "local-player" fills the player's own row. Boot(bool) sets whether sign-in refuses
 * before starting; other tests call Runner.Boot, saving Static or MultiStatic first themselves.
 * EngineHost.frameDeltaTime decides whether the first start counts as slow and turns shadows off.
 */
using GooglePlayGames;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The title "Main": saved state and server ranks on start, the shadow setting, the leaderboard
/// popups, the Play Games board and the way into the stage scene.
/// </summary>
public class TitleTests : GameTest
{
    static void Boot(bool signInRefuses)
    {
        ServiceSettings.signInRefuses = signInRefuses;
        Runner.Boot();
    }

    void Endless(string id, int score)
    {
        // Sends one endless score; the name is the id upper-cased, so "a" shows as "A".
        Report("save_infinite_leaderboard", "{\"id\":\"" + id + "\",\"name\":\"" + id.ToUpper() + "\",\"country_code\":\"kr\",\"score\":" + score + "}");
    }

    void Versus(string id, int win, int lose)
    {
        // Sends one versus record with wins and losses, named the same way.
        Report("save_pvp_leaderboard", "{\"id\":\"" + id + "\",\"name\":\"" + id.ToUpper() + "\",\"country_code\":\"kr\",\"win\":" + win + ",\"lose\":" + lose + "}");
    }

    static Light TitleLight()
    {
        // The title light whose shadow mode the shadow tests read.
        return Runner.Find("Light").GetComponent<Light>();
    }

    [Fact]
    public void StartShowsSavedStateThenServerRanks()
    {
        Static.s_goldCount = 12345;
        Static.s_infiniteCount = 9;
        // Saved before Restart so the boot reads the values from saved data.
        Static.SaveUserData();
        MultiStatic.s_winCount = 3;
        MultiStatic.s_loseCount = 2;
        MultiStatic.SaveUserData();
        Restart();
        Endless("a", 40);
        Endless("local-player", 25);
        Versus("local-player", 7, 1);
        Versus("a", 3, 0);

        Runner.Boot();
        Assert.Equal("12,345", Text("TextGold"));
        // The saved count 9 shows as best 10. After the server's 25 the saved count is 24, so the
        // shown best is the count plus one.
        Assert.Equal("10", Text("TextInfiniteBest"));
        Assert.Equal("3", Text("TextWin"));
        Assert.Equal("2", Text("TextLose"));
        // Empty until the server answers; RunUntil waits up to five seconds for the versus rank to
        // fill.
        Assert.Equal("", Text("TextInfiniteRank"));

        Assert.True(EngineHost.RunUntil(() => Text("TextPvpRank") != "", 5f));
        // The player's 25 is second behind 40, which picks the second medal.
        Assert.Equal("2", Text("TextInfiniteRank"));
        Assert.Equal("Infinite Medal_02(Clone)", Runner.Find("MedalPivot").transform.GetChild(0).name);
        Assert.Equal("25", Text("TextInfiniteBest"));
        // 7 wins rank the player first, ahead of 3, with the first grade. The server's 7 and 1
        // replace the saved 3 and 2.
        Assert.Equal("1", Text("TextPvpRank"));
        Assert.Equal("Grade_01(Clone)", Runner.Find("PvpGrade").transform.GetChild(0).name);
        Assert.Equal("7", Text("TextWin"));
        Assert.Equal("1", Text("TextLose"));
        Restart();
        Assert.Equal(24, Static.s_infiniteCount);
        Assert.Equal(7, MultiStatic.s_winCount);
    }

    [Fact]
    public void RanksShowDashWhenSignedOutOrUnranked()
    {
        Endless("a", 40);
        Boot(true);
        // With sign-in refused, both ranks show a dash after about two seconds.
        Runner.Wait(2.1f);
        Assert.Equal("-", Text("TextInfiniteRank"));
        Assert.Equal("-", Text("TextPvpRank"));

        // When signed in with no own row on the server, both ranks still show a dash and no medal
        // is placed.
        Boot(false);
        Assert.True(EngineHost.RunUntil(() => Text("TextPvpRank") != "", 5f));
        Assert.Equal("-", Text("TextInfiniteRank"));
        Assert.Equal("-", Text("TextPvpRank"));
        Assert.Equal(0, Runner.Find("MedalPivot").transform.childCount);
    }

    [Fact]
    public void SlowFirstStartTurnsShadowsOffOncePerInstall()
    {
        // The default 1/30 frame step counts as slow, so within 2.5 seconds shadows go off and
        // s_isShadow is cleared.
        Runner.Boot();
        Assert.Equal(LightShadows.Soft, TitleLight().shadows);
        Runner.Wait(2.5f);
        Assert.False(Static.s_isShadow);
        Assert.Equal(LightShadows.None, TitleLight().shadows);

        // The toggle still shows them on, so the player taps twice to turn them back on; the
        // next start does not measure again.
        Runner.Tap("ToggleShadow");
        Runner.Tap("ToggleShadow");
        Restart();
        Runner.Boot();
        Runner.Wait(2.5f);
        Assert.True(Static.s_isShadow);
        Assert.Equal(LightShadows.Soft, TitleLight().shadows);
    }

    [Fact]
    public void FastFirstStartKeepsShadows()
    {
        // A 1/60 step counts as fast. The finally block puts back 1/30 so later tests start with
        // the slow step.
        EngineHost.frameDeltaTime = 1f / 60f;
        try
        {
            Runner.Boot();
            Runner.Wait(2.5f);
            Assert.True(Static.s_isShadow);
            Assert.Equal(LightShadows.Soft, TitleLight().shadows);
        }
        finally
        {
            EngineHost.frameDeltaTime = 1f / 30f;
        }
    }

    [Fact]
    public void ShadowToggleSwitchesAndSaves()
    {
        Runner.Boot();
        // Each tap flips the light between soft shadows and none. Three taps end at off, which is
        // what the restart reads back.
        Runner.Tap("ToggleShadow");
        Assert.Equal(LightShadows.None, TitleLight().shadows);
        Runner.Tap("ToggleShadow");
        Assert.Equal(LightShadows.Soft, TitleLight().shadows);
        Runner.Tap("ToggleShadow");
        Restart();
        Assert.False(Static.s_isShadow);
    }

    [Fact]
    public void EndlessBoardShowsRowsMedalsAndOwnRow()
    {
        Endless("a", 40);
        Endless("local-player", 25);
        Endless("b", 10);
        Endless("c", 5);
        Runner.Boot();
        Runner.Tap("BtnInfiniteRank");
        // The popup appears only after the board answers, so RunUntil waits up to five seconds for
        // it.
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("PopInfiniteRank") != null, 5f));

        Transform rows = Runner.Find("InfiniteRows").transform;
        Assert.Equal(4, rows.childCount);
        RankList first = rows.GetChild(0).GetComponent<RankList>();
        // The top row's rank and score are wrapped in a rich-text colour tag, while the own row
        // shows plain numbers.
        Assert.Equal("<color=#FFAE00FF>1</color>", first.m_rank.text);
        Assert.Equal("A", first.m_name.text);
        Assert.Equal("<color=#FFAE00FF>40</color>", first.m_score.text);
        // The leader gets the first leader medal, and the fourth row (score 5) gets none.
        Assert.Equal("Infinite Medal_01_leader(Clone)", first.m_medalPivot.transform.GetChild(0).name);
        Assert.Equal(0, rows.GetChild(3).GetComponent<RankList>().m_medalPivot.transform.childCount);
        Assert.Equal("2", Text("MyInfiniteRank"));
        // The own row shows "Player" rather than the name sent in the report, ranked 2 for 25.
        Assert.Equal("Player", Text("MyInfiniteName"));
        Assert.Equal("25", Text("MyInfiniteScore"));
        Assert.Equal("Infinite Medal_02_leader(Clone)", Runner.Find("MyInfiniteMedal").transform.GetChild(0).name);
    }

    [Fact]
    public void VersusBoardShowsRowsGradesAndOwnRow()
    {
        Versus("a", 9, 1);
        Versus("local-player", 7, 3);
        Runner.Boot();
        Runner.Tap("BtnPvpRank");
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("PopPvpRank") != null, 5f));

        Transform rows = Runner.Find("PvpRows").transform;
        Assert.Equal(2, rows.childCount);
        RankList first = rows.GetChild(0).GetComponent<RankList>();
        Assert.Equal("A", first.m_name.text);
        // The rate is wins over games: 9 of 10 gives 90% and the player's 7 of 10 gives 70%, with
        // grades 01 and 02 by rank.
        Assert.Equal("90%", first.m_rate.text);
        Assert.Equal("Grade/Grade_01", first.m_grade.sprite.name);
        Assert.Equal("2", Text("MyPvpRank"));
        Assert.Equal("7", Text("MyPvpScore"));
        Assert.Equal("70%", Text("MyPvpRate"));
        Assert.Equal("Grade/Grade_02", Runner.Find("MyPvpGrade").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void BoardsDoNotOpenWithoutNetwork()
    {
        Endless("a", 40);
        Runner.Boot();
        // Reachability is cut after boot, so both board taps open nothing. RunUntil with a false
        // condition just runs a second of frames.
        Application.internetReachability = NetworkReachability.NotReachable;
        Runner.Tap("BtnInfiniteRank");
        Runner.Tap("BtnPvpRank");
        EngineHost.RunUntil(() => false, 1f);
        Assert.Null(GameObject.Find("PopInfiniteRank"));
        Assert.Null(GameObject.Find("PopPvpRank"));
    }

    [Fact]
    public void PlayGamesBoardSignsInThenOpens()
    {
        Boot(true);
        Runner.Tap("BtnLeaderboard");
        // With sign-in refused, the board tap shows nothing.
        Assert.Empty(PlayGamesPlatform.Instance.shownLeaderboards);

        ServiceSettings.signInRefuses = false;
        // Once sign-in is allowed, the same tap signs in and shows the board with the id from
        // Define.
        Runner.Tap("BtnLeaderboard");
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(new[] { Define._leaderBoardId }, PlayGamesPlatform.Instance.shownLeaderboards);
    }

    [Fact]
    public void TheEndlessButtonShowsOnceStage15UnlocksIt()
    {
        Runner.Boot();
        Assert.False(Shown("BtnInfinite"));

        // Passing stage 15 to IsShowInfinitePop and reloading the title with MoveTitle shows the
        // button after one frame.
        Static.IsShowInfinitePop(15);
        GameManager.Instance.MoveTitle();
        EngineHost.Frame();
        Assert.True(Shown("BtnInfinite"));
    }

    [Theory]
    [InlineData("BtnPlay", "Game", 0, 3)]
    [InlineData("BtnInfinite", "Game", 2, 0)]
    [InlineData("BtnPvp", "MultiScene", 0, 0)]
    public void TitleButtonsReachTheirScene(string button, string scene, int mode, int stage)
    {
        // Saving high level 3 makes Play pick stage 3, and IsShowInfinitePop(15) makes the endless
        // button available. Endless runs in mode 2 at stage 0, and versus goes to MultiScene.
        Static.s_highLevel = 3;
        Static.SaveUserData();
        Static.IsShowInfinitePop(15);
        Runner.Boot();
        Runner.Tap(button);
        Assert.Equal(scene, EngineHost.activeScene);
        Assert.Equal(mode, GameManager.Instance.gameMode);
        Assert.Equal(stage, GameManager.Instance.selectedStage);

        // The one GameManager is kept and the title comes back.
        GameManager.Instance.MoveTitle();
        Assert.Equal("Main", EngineHost.activeScene);
        // MoveTitle brings back Main with exactly one GameManager.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameManager>());
    }

    [Fact]
    public void PlayWithNoLivesOpensTheEmptyBallPopupUntilLivesComeBack()
    {
        // Zero lives are saved, so Play opens the popup and stays on Main.
        Static.s_lifeCount = 0;
        Static.SaveUserData();
        Runner.Boot();
        Runner.Tap("BtnPlay");
        Assert.Equal("Main", EngineHost.activeScene);
        Assert.NotNull(GameObject.Find("PopEmptyBall"));

        // The first life came due 40 minutes ago, one each 20 minutes: three by now.
        PlayerPrefs.SetString("LifeTime", (Static.NowTime() - 2400).ToString());
        // One frame lets the game read the new LifeTime before Play is tapped again.
        EngineHost.Frame();
        Runner.Tap("BtnPlay");
        Assert.Equal("Game", EngineHost.activeScene);
        Assert.Equal(3, Static.s_lifeCount);
    }
}
