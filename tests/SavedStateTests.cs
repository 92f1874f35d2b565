/*
 * Checks what survives a restart and how the web and popup helpers behave. Saved player,
 * multiplayer, achievement, theme and map data are written, cleared or hand-edited in PlayerPrefs,
 * then read back after Restart. Leaderboard calls go either to the test's own server or to
 * loopback HttpListener servers from Serve, whose fixed body exercises parsing and error paths. A
 * silent TCP listener checks the POST timeout. Fail is passed as the error callback wherever
 * success is expected, so any error ends the test at once. EngineHost frames drive every callback.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class SavedStateTests : GameTest
{
    [Fact]
    public void SavedProgressReadsBackAfterRestart()
    {
        Static.s_goldCount = 12345;
        Static.s_cubeCount = 77;
        Static.s_highLevel = 31;
        Static.s_itemHead.Add(new ItemLevelInfo(4, 3));
        Static.s_headIndex = 4;
        Static.s_curCharacterPosY = 0.25f;
        Static.s_mapData[7].SetData(true, 2, 9);
        Static.s_achieveData[1] = true;
        Static.s_themeOpenData[2].SetData(true, 1, 5, false, true, false);
        Static.s_isPlayedIntro = true;
        Static.s_isNoAds = true;
        Static.s_giftTime = 1900000123;
        MultiStatic.s_winCount = 6;
        Static.SaveUserData();
        Static.SaveAchieveData();
        Static.SaveThemeOpenData();
        MultiStatic.SaveUserData();
        // The list is emptied after saving, so whatever the restart shows can only have come from
        // storage.
        Static.s_itemHead = new List<ItemLevelInfo>();

        Restart();

        Assert.Equal(12345, Static.s_goldCount);
        Assert.Equal(77, Static.s_cubeCount);
        Assert.Equal(31, Static.s_highLevel);
        // (0, 1) is the entry a fresh item list holds (see AMissingSavedFieldKeepsTheFreshValue).
        // The saved list therefore held it ahead of the added (4, 3), and both come back in that
        // order.
        Assert.Equal(new[] { (0, 1), (4, 3) }, Static.s_itemHead.ConvertAll(i => (i.m_index, i.m_level)));
        Assert.Equal(4, Static.s_headIndex);
        Assert.Equal(0.25f, Static.s_curCharacterPosY);
        Assert.Equal((2, 9), (Static.s_mapData[7].GetMedalIndex(), Static.s_mapData[7].GetPlayCount()));
        // A map never written reads -1 as its medal index.
        Assert.Equal(-1, Static.s_mapData[8].GetMedalIndex());
        Assert.Equal(new[] { false, true, false, false, false }, Static.s_achieveData);
        ThemeOpenInfo theme = Static.s_themeOpenData[2];
        Assert.Equal((true, 1, 5, true), (theme.GetIsOpen(), theme.GetMedalIndex(), theme.GetPlayCount(), theme.GetIsUseCoin()));
        Assert.True(Static.s_isPlayedIntro && Static.s_isNoAds);
        Assert.Equal(1900000123, Static.s_giftTime);
        Assert.Equal(6, MultiStatic.s_winCount);
    }

    [Fact]
    public void TheTitlesLanguageTogglesSwitchAndSaveTheLanguage()
    {
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Runner.Boot();
        Runner.Tap("ToggleKorean");
        Assert.Equal("Korean", I2.Loc.LocalizationManager.CurrentLanguage);
        // Although the culture was set to de-DE before Boot, numbers afterwards format with comma
        // groups and a point decimal.
        Assert.Equal("12,345.5", 12345.5.ToString("N1"));
        AssertCheers(KoreanCheers);
        // Switching a toggle off changes nothing.
        Runner.Tap("ToggleKorean");
        AssertCheers(KoreanCheers);

        Restart();
        // The language saved by the toggle comes back after restart, with Korean at index 1 and
        // English at index 0.
        Assert.Equal(("Korean", 1), (Static.s_language, Static.s_languageIndex));
        AssertCheers(KoreanCheers);
        Runner.Boot();
        Runner.Tap("ToggleEnglish");
        AssertCheers(EnglishCheers);
        Restart();
        Assert.Equal(("English", 0), (Static.s_language, Static.s_languageIndex));
    }

    [Fact]
    public void LeaderboardsRankWhatWasReported()
    {
        WebManager web = WebManager.Instance;
        web.ReportInfiniteScore("a", "Ann", "kr", 120);
        // Worked numbers for the versus board: win rates truncate (b 7/8 = 87.5 → 87, a 5/7 = 71.4
        // → 71, c 5/9 = 55.6 → 55). Percent is rank over three players rounded up (b 1/3 → 34, a
        // 2/3 → 67, c → 100). With equal wins, a ranks above c on fewer losses.
        web.ReportInfiniteScore("b", "Bo", "us", 300);
        web.ReportInfiniteScore("c", "Cy", "jp", 50);
        web.ReportPvpScore("a", "Ann", "kr", 5, 2);
        web.ReportPvpScore("b", "Bo", "us", 7, 1);
        web.ReportPvpScore("c", "Cy", "jp", 5, 4);
        Settle();

        List<PlayerScoreData> endless = null, versus = null;
        List<int> mine = null, myVersus = null;
        int myRank = -1, myScore = -1, pvpRank = -1, pvpPercent = -1;
        // Only two rows are asked for, so c's 50 is left out while a's own rank and score still
        // come back.
        web.LoadInfiniteLeaderboard("a", 2, (rows, rank, score) => { endless = rows; myRank = rank; myScore = score; }, Fail);
        web.LoadMyRank("a", ranks => mine = ranks, Fail);
        web.LoadMyPvpRank("a", (rank, percent) => { pvpRank = rank; pvpPercent = percent; }, Fail);
        web.LoadPvpLeaderboard("a", 10, (rows, my) => { versus = rows; myVersus = my; }, Fail);
        // All four loads run together. The test fails unless every callback has run within 5 s.
        Assert.True(EngineHost.RunUntil(() => endless != null && mine != null && pvpRank >= 0 && versus != null, 5f));

        Assert.Equal(new[] { ("b", "Bo", "us", 300), ("a", "Ann", "kr", 120) }, endless.ConvertAll(r => (r.id, r.name, r.countryCode, r.score)));
        Assert.Equal((2, 120), (myRank, myScore));
        // The first two numbers are the endless rank and score. The rest are versus rank, wins,
        // losses and percent, the same four that LoadPvpLeaderboard returns for the player.
        Assert.Equal(new[] { 2, 120, 2, 5, 2, 67 }, mine);
        Assert.Equal((2, 67), (pvpRank, pvpPercent));
        Assert.Equal(new[] { ("b", 7, 1, 87, 34), ("a", 5, 2, 71, 67), ("c", 5, 4, 55, 100) },
            versus.ConvertAll(r => (r.id, r.win, r.lose, r.winRate, r.percent)));
        Assert.Equal(new[] { 2, 5, 2, 67 }, myVersus);
    }

    [Fact]
    public void LeaderboardErrorsReachTheErrorCallback()
    {
        // With the test server stopped nothing answers, and both loads must reach the error
        // callback rather than the result.
        m_server.Stop();
        Assert.Equal((2, 0), ErrorsAndResultsOfLoads());

        // A status of 1 counts as an error even though a rank field is present.
        Define.SERVER = Serve("{\"result_packet\":{\"status\":1},\"my_rank\":\"3\"}");
        Assert.Equal((2, 0), ErrorsAndResultsOfLoads());
        // A result_packet with no status field also counts as an error, as does a body that is not
        // JSON.
        Define.SERVER = Serve("{\"result_packet\":{}}");
        Assert.Equal((2, 0), ErrorsAndResultsOfLoads());
        Define.SERVER = Serve("not json");
        Assert.Equal((2, 0), ErrorsAndResultsOfLoads());
    }

    [Fact]
    public void AnAnswerWithoutFieldsReadsAsZero()
    {
        // Status 0 with no other fields: both loads succeed, the row list is empty rather than
        // null, and every missing number reads 0.
        Define.SERVER = Serve("{\"result_packet\":{\"status\":0}}");
        List<PlayerScoreData> rows = null;
        List<int> ranks = null;
        int rank = -1, score = -1;
        WebManager.Instance.LoadInfiniteLeaderboard("a", 10, (r, k, s) => { rows = r; rank = k; score = s; }, Fail);
        WebManager.Instance.LoadMyRank("a", r => ranks = r, Fail);
        Assert.True(EngineHost.RunUntil(() => rows != null && ranks != null, 5f));

        Assert.Empty(rows);
        Assert.Equal((0, 0), (rank, score));
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, ranks);
    }

    [Fact]
    public void AMissingSavedFieldKeepsTheFreshValue()
    {
        // Only some fields are written, in the base64-wrapped JSON form that Restart reads back.
        // Every field left out keeps its fresh value: loses 0, cubes 0, lives 5, play count 0, and
        // the body list with its single (0, 1) entry.
        PlayerPrefs.SetString("MultiUserData", DGMisc.EncodeBase64("{\"WinCount\":4}"));
        PlayerPrefs.SetString("UserData", DGMisc.EncodeBase64("{\"GoldCount\":250}"));
        PlayerPrefs.SetString("MapData", DGMisc.EncodeBase64("{\"3\":{\"Medal\":1}}"));
        PlayerPrefs.Save();

        Restart();

        Assert.Equal((4, 0), (MultiStatic.s_winCount, MultiStatic.s_loseCount));
        Assert.Equal((250, 0, 5), (Static.s_goldCount, Static.s_cubeCount, Static.s_lifeCount));
        Assert.Equal((1, 0), (Static.s_mapData[3].GetMedalIndex(), Static.s_mapData[3].GetPlayCount()));
        Assert.Equal(new[] { (0, 1) }, Static.s_itemBody.ConvertAll(i => (i.m_index, i.m_level)));
    }

    [Fact]
    public void APostWithNoAnswerCallsBackWithNullAtItsTimeout()
    {
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        // The connection is accepted but nothing is ever written back, so the callback can only
        // come from the POST's 0.3 s timeout.
        silent.AcceptTcpClientAsync();
        int calls = 0;
        bool gotNull = false;
        string url = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
        DGWWW.Instance.POST(url, new WWWForm(), w => { calls++; gotNull = w == null; }, 0.3f);

        Stopwatch clock = Stopwatch.StartNew();
        // Frames are pumped by hand until the first callback arrives, capped at 5 s.
        while (calls == 0 && clock.Elapsed.TotalSeconds < 5)
        {
            Thread.Sleep(10);
            EngineHost.Frame();
        }
        Assert.True(clock.Elapsed.TotalSeconds >= 0.3);
        // Another half second of frames checks that the timeout does not call back a second time.
        EngineHost.Run(0.5f);
        silent.Stop();

        Assert.Equal(1, calls);
        Assert.True(gotNull);
    }

    [Fact]
    public void EachOneTimePopupFiresOnceAtItsStage()
    {
        // Each check returns true once, at its stage: review 1 at 10, endless at 15, versus at 25,
        // review 2 at 40. A repeat of the same stage, or a later stage, then returns false.
        Assert.Equal(new[] { false, true, false }, new[] { Static.IsShowReviewPop1(9), Static.IsShowReviewPop1(10), Static.IsShowReviewPop1(11) });
        Assert.Equal(new[] { false, true, false }, new[] { Static.IsShowInfinitePop(14), Static.IsShowInfinitePop(15), Static.IsShowInfinitePop(15) });
        // The endless popup's shown flag is stored as 1 in PlayerPrefs, which is why it stays off
        // after Restart.
        Assert.Equal(1, PlayerPrefs.GetInt("IsShowInfinitePop", 0));
        Assert.Equal(new[] { false, true, false }, new[] { Static.IsShowPvpPop(24), Static.IsShowPvpPop(25), Static.IsShowPvpPop(30) });
        Assert.Equal(new[] { false, true, false }, new[] { Static.IsShowReviewPop2(39), Static.IsShowReviewPop2(40), Static.IsShowReviewPop2(41) });

        Restart();

        Assert.False(Static.IsShowReviewPop1(12) || Static.IsShowInfinitePop(20) || Static.IsShowPvpPop(30) || Static.IsShowReviewPop2(45));
        Assert.Equal(1, PlayerPrefs.GetInt("IsShowInfinitePop", 0));
    }

    [Fact]
    public void AfterRatingNoReviewPopupFires()
    {
        Static.SetIsRatedPop();

        // Rating silences both review prompts but not the endless popup.
        Assert.False(Static.IsShowReviewPop1(10) || Static.IsShowReviewPop2(40));
        Assert.True(Static.IsShowInfinitePop(15));
    }

    static void Fail()
    {
        Assert.Fail("error callback");
    }

    // Runs frames until every request in flight has been answered and its callback has run.
    static void Settle()
    {
        int frames = 0;
        // The predicate counts its own calls, so it holds from its second evaluation on, with a 1
        // s cap.
        EngineHost.RunUntil(() => frames++ > 0, 1f);
    }

    // LoadMyRank and LoadMyPvpRank: how many reached the error callback, and how many the result.
    static (int, int) ErrorsAndResultsOfLoads()
    {
        int errors = 0, results = 0;
        WebManager.Instance.LoadMyRank("a", r => results++, () => errors++);
        WebManager.Instance.LoadMyPvpRank("a", (r, p) => results++, () => errors++);
        // Each load bumps exactly one counter, so the two sum to 2 once both have answered. If 5 s
        // pass first, the shortfall shows in the returned pair.
        EngineHost.RunUntil(() => errors + results == 2, 5f);
        return (errors, results);
    }

    // A server that answers every request with this body and HTTP 200; its base url.
    static string Serve(string body)
    {
        // Each call binds a new listener on a port found by FreePort. The returned base url has no
        // trailing slash.
        HttpListener listener = new HttpListener();
        int port = FreePort();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            // Every request gets the same body until the listener stops listening.
            while (listener.IsListening)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        });
        return "http://127.0.0.1:" + port;
    }

    static int FreePort()
    {
        // Port 0 lets the OS choose a free port. The probe is stopped right away so Serve can bind
        // that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// A shown fail dialog's cheer line must be one of these four for the current language.
    /// </summary>
    static readonly string[] KoreanCheers = {
        "아깝다! 다시 도전해 보세요.", "포기하지 마세요. 할 수 있어요!", "좋은 시도였어요! 한 번 더!", "프로도 가끔은 놓쳐요, 계속 쳐 보세요!" };
    static readonly string[] EnglishCheers = {
        "So close! Try again.", "Don't give up. You can do it!", "Nice try! One more shot.", "Even pros miss sometimes, keep swinging!" };

    // Opens a failed dialog built with the text its cheer line goes into.
    static void AssertCheers(string[] lines)
    {
        // The dialog is built by hand with only the text field that Show writes into. Korean
        // expects the NanumGothic font, and English expects Arial.
        GameObject dialog = Kit.UI("FailedUI", null, false);
        FailedUI failed = dialog.AddComponent<FailedUI>();
        failed.m_normalDescript = Kit.Text("NormalDescript", dialog.transform);
        failed.Show();
        Assert.Contains(failed.m_normalDescript.text, lines);
        Assert.Equal(lines == KoreanCheers ? "NanumGothic" : "Arial", failed.m_normalDescript.font.name);
    }
}
