/*
 * Plays stages end to end, with taps, drags, collisions and waits all going through Runner. Play
 * sets the mode and stage on GameManager and moves to the game scene. Shoot drags to launch, and
 * Miss, HoleIn, MissAll and Clear wait long enough for each outcome and the dialog it brings.
 * Tests read StageUI through the current StageManager, check saved values after Restart, and count
 * interstitials. BootWithoutAds makes videos fail to load. Waits are in seconds, sized to the
 * clips between steps, so shortening one can leave a dialog not yet open.
 */
using System;
using GoogleMobileAds.Api;
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>
/// The stage scene ("Game") played from the title: shots, holes, the clear, fail and continue
/// dialogs, the endless mode, wind, hazards and lives.
/// </summary>
public class StageTests : GameTest
{
    // The scene panel closes (1.8 s), then the new stage's start clip plays and its holes open.
    const float RELOAD = 4f;

    /// <summary>
    /// Read anew each time, because a restart or next-stage reload builds a new StageManager (see
    /// the NotSame check).
    /// </summary>
    static StageUI UI
    {
        get { return StageManager.Instance.ui; }
    }

    // From the title into a stage; the start clip plays and the holes open.
    static void Play(int mode = 0, int stage = 0)
    {
        GameManager.Instance.gameMode = mode;
        // One argument sets both the normal and the hard stage index, so whichever one the mode
        // reads gets it.
        GameManager.Instance.selectedStage = stage;
        GameManager.Instance.selectedHellStage = stage;
        GameManager.Instance.MoveGame();
        // 2.5 s covers the start clip before the holes accept shots.
        Runner.Wait(2.5f);
    }

    // A drag up and to the right; the character's swing then sends the ball.
    static void Shoot()
    {
        Runner.Drag(new Vector3(400f, 300f, 0f), new Vector3(300f, 250f, 0f));
        Runner.Wait(0.3f);
    }

    static void Miss()
    {
        Shoot();
        // 3.2 s lets a missed ball run out before the next shot.
        Runner.Wait(3.2f);
    }

    // Every shot missed: the game over dialog comes.
    static void MissAll()
    {
        Miss();
        Miss();
        Miss();
        // The extra 1.2 s after the third miss lets the game over dialog open.
        Runner.Wait(1.2f);
    }

    static void HoleIn(string hole, float wait)
    {
        Shoot();
        // The ball is reported as hitting the hole directly, so the drag's aim does not matter.
        Runner.Hit(hole, "Ball");
        Runner.Wait(wait);
    }

    // Both holes in two shots: coins, hide, the clear clip, the clear dialog.
    static void Clear()
    {
        HoleIn("Hole1", 1.5f);
        // The last hole needs the longer 4 s for the coins, the clear clip and the dialog.
        HoleIn("Hole2", 4f);
    }

    // No video loads in this run.
    static void BootWithoutAds()
    {
        // Set before Boot, so the whole run starts with videos failing.
        ServiceSettings.adsFailToLoad = true;
        Runner.Boot();
    }

    [Fact]
    public void NormalStage_HolesPayCoinsAndTheLastClears()
    {
        Runner.Boot();
        Runner.Tap("BtnPlay");
        Runner.Wait(2.5f);
        Assert.Equal("Game", EngineHost.activeScene);
        Assert.Equal("1", UI.stageInfoText.text);

        HoleIn("Hole1", 1.5f);
        // The holed hole hides and its flag switches sprite, but no coins are paid until the
        // clear.
        Assert.False(Shown("Hole1"));
        Assert.Same(UI.flagImages[1], UI.stageFlags[0].sprite);
        Assert.Equal(0, Static.s_goldCount);

        HoleIn("Hole2", 4f);
        ClearUI clear = UI.clearUI;
        Assert.True(clear.gameObject.activeSelf);
        Assert.Equal("STAGE 1", clear.m_textLevel.text);
        // Stage 1, first play, one shot left: 1 * 5 - 0 - 1 * 1.
        Assert.Equal("+4", clear.m_textGold.text);
        // Two holes in two shots lights every medal.
        Assert.All(clear.m_medals, medal => Assert.True(medal.activeSelf));
        Assert.Equal("4", UI.goldText.text);

        Restart();
        Assert.Equal(4, Static.s_goldCount);
        Assert.Equal(1, Static.s_highLevel);
        Assert.Equal(1, Static.s_mapData[0].GetPlayCount());
        // Medal index 2 is the full set earned above.
        Assert.Equal(2, Static.s_mapData[0].GetMedalIndex());
    }

    [Fact]
    public void OutOfShots_FailDialogRestartsOrLeaves()
    {
        Runner.Boot();
        Runner.Tap("BtnPlay");
        Runner.Wait(2.5f);
        MissAll();
        Assert.True(Shown("FailedUI") && UI.failedUI.isShow);
        Assert.Equal("STAGE 1", UI.failedUI.m_textLevel.text);
        Assert.True(Shown("FailDesc") && Shown("FailRestart"));
        Assert.False(Shown("FailAds"));
        // A fail costs one life at once (5 to 4). The ad button stays hidden while lives remain.
        Assert.Equal(4, Static.s_lifeCount);

        StageManager first = StageManager.Instance;
        Runner.Tap("FailRestart");
        Runner.Wait(RELOAD);
        Assert.NotSame(first, StageManager.Instance);
        Assert.False(UI.failedUI.gameObject.activeSelf);

        MissAll();
        // The second fail leads home, which shows one interstitial. After restart, two fails have
        // left 3 lives.
        Runner.Tap("FailHome");
        Runner.Wait(RELOAD);
        Assert.Equal("Main", EngineHost.activeScene);
        Assert.Equal(1, InterstitialAd.shownCount);
        Restart();
        Assert.Equal(3, Static.s_lifeCount);
    }

    [Fact]
    public void ContinueForGold_CostsMoreEachTimeAndOpensTheShopWhenShort()
    {
        Runner.Boot();
        Play();
        MissAll();
        // With no gold, the first continue opens the shop over the fail dialog, which stays open.
        Runner.Tap("FailContinue");
        Assert.True(Shown("ShopPopup") && Shown("FailedUI"));
        Runner.Tap("ShopCloseButton");

        Static.s_goldCount = 250;
        Runner.Tap("FailContinue");
        Assert.False(Shown("FailedUI"));
        // The first continue costs 100: 250 becomes 150.
        Assert.Equal(150, Static.s_goldCount);
        MissAll();
        // The second continue costs 200.
        Runner.Tap("FailContinue");
        Assert.True(Shown("ShopPopup"));
        // Short by 50, so the gold is left untouched.
        Assert.Equal(150, Static.s_goldCount);
    }

    // The last life is lost: the fail dialog offers only the refills.
    static void LoseTheLastLife()
    {
        // Starting at 1 life, the fail takes it to 0, and the dialog swaps Restart for the refill
        // options.
        Static.s_lifeCount = 1;
        Play();
        MissAll();
        Assert.Equal(0, Static.s_lifeCount);
        Assert.True(Shown("FailDescNoLives") && Shown("FailAds") && Shown("FailCost"));
        Assert.False(Shown("FailRestart"));
    }

    [Fact]
    public void NoLivesLeft_RefillByAnAd()
    {
        Runner.Boot();
        LoseTheLastLife();
        // FailCost opens the shop here. The ad then refills lives to 5 and brings Restart back.
        Runner.Tap("FailCost");
        Assert.True(Shown("ShopPopup"));
        Runner.Tap("ShopCloseButton");

        Runner.Tap("FailAds");
        Assert.Equal(5, Static.s_lifeCount);
        Assert.True(Shown("FailRestart") && Shown("FailDesc"));
        Assert.False(Shown("FailAds") || Shown("FailCost"));
    }

    [Fact]
    public void NoLivesLeft_NoAdToShow_RefillByGold()
    {
        BootWithoutAds();
        LoseTheLastLife();
        Runner.Tap("FailAds");
        Assert.True(Shown("AdEmptyPop"));
        Assert.Equal(0, Static.s_lifeCount);
        Runner.Tap("AdEmptyClose");

        // LIFE_GOLD + 1 leaves exactly 1 after paying, which shows the refill costs LIFE_GOLD.
        Static.s_goldCount = StageScene.LIFE_GOLD + 1;
        Runner.Tap("FailCost");
        Assert.Equal(5, Static.s_lifeCount);
        Assert.Equal(1, Static.s_goldCount);
        Assert.True(Shown("FailRestart"));
    }

    [Fact]
    public void LastShotIntoAHoleThatIsNotTheLast_IsGameOver()
    {
        Runner.Boot();
        Play();
        Miss();
        Miss();
        // Holing a hole that is not the last on the final shot still ends the stage.
        HoleIn("Hole1", 2.5f);
        Assert.True(StageManager.Instance.isGameOver);
        Assert.True(Shown("FailedUI"));
    }

    [Fact]
    public void ClearDialog_NextStageAndEveryFifthPlayShowsAnInterstitial()
    {
        Runner.Boot();
        Play();
        Clear();
        // Set to 4 so the next move from the clear dialog is the fifth play. It shows one
        // interstitial, and the restart after it shows none.
        Static.s_playCount = 4;
        Runner.Tap("ClearNext");
        Runner.Wait(RELOAD);
        Assert.Equal(1, InterstitialAd.shownCount);
        Assert.Equal(1, GameManager.Instance.selectedStage);
        Assert.Equal("2", UI.stageInfoText.text);

        Clear();
        Runner.Tap("ClearRestart");
        Runner.Wait(RELOAD);
        Assert.Equal(1, InterstitialAd.shownCount);
        Assert.Equal("2", UI.stageInfoText.text);
    }

    [Fact]
    public void ClearDialog_NextStopsAtTheMapsLocksAndHardRanksReadAsOnTheMap()
    {
        // The one-time popups have come before.
        Static.SetIsRatedPop();
        Static.IsShowInfinitePop(15);
        Runner.Boot();
        // Stage 21 waits for hard rank 1: the title opens instead.
        Play(0, 19);
        Clear();
        Runner.Tap("ClearNext");
        Runner.Wait(RELOAD);
        Assert.Equal("Main", EngineHost.activeScene);

        // Opening theme 0 (hard rank 1) unlocks stage 21 for ClearNext.
        Static.s_themeOpenData[0].SetData(true, -1, 0);
        Play(0, 19);
        Clear();
        Runner.Tap("ClearNext");
        Runner.Wait(RELOAD);
        Assert.Equal("21", UI.stageInfoText.text);

        // Hard rank 1 reads 20.5; rank 2 needs stage 40 reached and its own purchase.
        Play(1, 0);
        Clear();
        // Hard rank 1 is labelled 20.5 on the clear dialog, and on the fail dialog too.
        Assert.Equal("STAGE 20.5", UI.clearUI.m_textLevel.text);
        Runner.Tap("ClearNext");
        Runner.Wait(RELOAD);
        Assert.Equal("Main", EngineHost.activeScene);

        Play(1, 0);
        MissAll();
        Assert.Equal("STAGE 20.5", UI.failedUI.m_textLevel.text);
    }

    [Fact]
    public void ClearDialog_PopupsComeOnceEachInOrderRateEndlessVersus()
    {
        // Stage 41 waits for hard rank 2.
        Static.s_themeOpenData[1].SetData(true, 2, 0);
        Runner.Boot();
        Play(0, 39);
        Clear();
        Runner.Tap("ClearRestart");
        // Restarting after stage 40's clear brings the first rate prompt, and its first button
        // carries on with the restart.
        Assert.True(Shown("RatePop"));
        Runner.Tap("RatePopFirst");
        Runner.Wait(RELOAD);
        Assert.Equal("40", UI.stageInfoText.text);

        // Rated: the second rate prompt does not come.
        Clear();
        Runner.Tap("ClearNext");
        // The endless popup comes on the next clear, and its second button carries on to stage 41.
        Assert.True(Shown("InfinitePop"));
        Runner.Tap("InfinitePopSecond");
        Runner.Wait(RELOAD);
        Assert.Equal("41", UI.stageInfoText.text);

        Clear();
        Runner.Tap("ClearHome");
        // The versus popup comes on Home, and its first button goes to the title.
        Assert.True(Shown("PvpPop"));
        Runner.Tap("PvpPopFirst");
        Runner.Wait(RELOAD);
        Assert.Equal("Main", EngineHost.activeScene);
        // The title points at the versus button.
        Assert.True(Shown("FingerPvp"));
    }

    [Fact]
    public void ClearDialog_DoublesTheGoldByAnAd()
    {
        Runner.Boot();
        Play();
        Clear();
        Runner.Tap("ClearDouble");
        // The doubled gold shown is 8: the 4 already paid, twice.
        Assert.Equal("8", GameObject.Find("ClearPopDouble").GetComponent<PopDouble>().m_textDoubleGold.text);
        Runner.Tap("ClearPopDoubleAds");
        // The ad pays the extra 4, and afterwards neither the double button nor its popup shows.
        Assert.Equal(8, Static.s_goldCount);
        Assert.False(Shown("ClearDouble") || Shown("ClearPopDouble"));
    }

    [Fact]
    public void ClearDialog_NoAdToShowOpensTheAdEmptyPopup()
    {
        BootWithoutAds();
        Play();
        Clear();
        Runner.Tap("ClearDouble");
        Runner.Tap("ClearPopDoubleAds");
        Assert.True(Shown("AdEmptyPop"));
        // With no video, the gold stays at the 4 paid by the clear.
        Assert.Equal(4, Static.s_goldCount);
    }

    [Fact]
    public void CoinsShrinkWithReplaysAndGrowWithShotsUsed()
    {
        Runner.Boot();
        Static.s_mapData[24].SetPlayCount(1);
        Play(0, 24);
        Miss();
        HoleIn("Hole1", 1.5f);
        HoleIn("Hole2", 4f);
        // Stage 25: 3 a coin; 15 - 1 play * 3 - 0 shots left * 3.
        Assert.Equal(12, Static.s_goldCount);
        // Three shots on two holes: one medal less.
        Assert.Equal(1, Static.s_mapData[24].GetMedalIndex());
        // Medal index 1 lights medals 0 and 1 only.
        Assert.True(UI.clearUI.m_medals[1].activeSelf);
        Assert.False(UI.clearUI.m_medals[2].activeSelf);
    }

    [Fact]
    public void EndlessMode_HoleAfterHoleThenTheBoardAndAContinue()
    {
        Static.IsShowInfinitePop(15);
        Runner.Boot();
        // A rival score of 9 is reported first, so the continue board has a row above the player.
        Report("save_infinite_leaderboard", "{\"id\":\"rival\",\"name\":\"Rival\",\"country_code\":\"kr\",\"score\":9}");

        Runner.Tap("BtnInfinite");
        Runner.Wait(2.5f);
        Assert.Equal("1", UI.roundInfoText.text);
        for (int round = 1; round <= 2; round++)
        {
            // Whichever hole is still shown is the one to hit, and each holed round advances the
            // counter.
            HoleIn(Shown("Hole1") ? "Hole1" : "Hole2", 4.5f);
            Assert.Equal((round + 1).ToString(), UI.roundInfoText.text);
        }
        // One coin in round 1, two in round 2.
        Assert.Equal(3, Static.s_goldCount);

        // Missing in endless opens the continue dialog instead of the fail dialog, and no life is
        // spent.
        MissAll();
        ContinueUI dialog = UI.continueUI;
        Assert.True(dialog.gameObject.activeSelf);
        // The dialog counts the two rounds cleared, not round 3 being played, and the score
        // reported for the player is that same 2.
        Assert.Equal("ROUND 2", dialog.m_textLevel.text);
        Assert.Equal(5, Static.s_lifeCount);
        // The board loads asynchronously and the loading image hides once rows arrive. Rival's 9
        // ranks first.
        Assert.True(EngineHost.RunUntil(() => !dialog.m_imageLoading.activeSelf, 5f));
        Assert.Equal("Rival", dialog.m_ranksParent.GetChild(0).GetComponent<RankList>().m_name.text);

        int reported = -1;
        WebManager.Instance.LoadInfiniteLeaderboard(Social.localUser.id, 100, (rows, rank, score) => reported = score, () => { });
        Assert.True(EngineHost.RunUntil(() => reported >= 0, 5f));
        Assert.Equal(2, reported);

        Static.s_goldCount = 100;
        // Continuing costs 100 of the gold set just before.
        Runner.Tap("ContinueGoldButton");
        Assert.False(dialog.gameObject.activeSelf);
        Assert.Equal(0, Static.s_goldCount);
        Restart();
        // Kept one below the score, as the title shows best + 1.
        Assert.Equal(1, Static.s_infiniteCount);
    }

    [Fact]
    public void HardStage_ShowsItsWindAndWeakWindTakesAStepOff()
    {
        Runner.Boot();
        Play(1, 0);
        // Hard stage 1 shows wind image 1.
        Assert.True(UI.windImages[1].activeSelf);
        // Two wind icons over each hole, blowing left.
        Assert.True(Shown("WindLeft1") && !Shown("WindLeft2") && !Shown("WindRight0"));

        GameManager.Instance.MoveTitle();
        Runner.Tap("SkillWeakWind");
        Assert.True(Shown("SkillWeakWindOn"));
        // With weak wind switched on at the title, the same stage shows image 2 instead of 1.
        Play(1, 0);
        Assert.True(UI.windImages[2].activeSelf);
        Assert.False(UI.windImages[1].activeSelf);
    }

    [Fact]
    public void Hazards_StickyHoldsWaterSlowsGroundPlaysOnceAShot()
    {
        Runner.Boot();
        Play(0, 2);
        Renderer bridge = GameObject.Find("Bridge").GetComponent<Renderer>();
        // The bridge shows only once a shot is taken, and Mover stays still for the half second
        // after.
        Assert.False(bridge.enabled);
        Shoot();
        Assert.True(bridge.enabled);
        Vector3 mover = GameObject.Find("Mover").transform.position;
        Runner.Wait(0.5f);
        Assert.Equal(mover, GameObject.Find("Mover").transform.position);

        Rigidbody ball = GameObject.Find("Ball").GetComponent<Rigidbody>();
        float speed = ball.velocity.x;
        Runner.Hit("Water", "Ball", "OnTriggerStay");
        // One stay frame in water divides the ball's x speed by 1.1.
        Assert.Equal(speed / 1.1f, ball.velocity.x, 3);

        ParticleSystem dust = GameObject.Find("GroundDust").GetComponent<ParticleSystem>();
        Runner.Hit("Ground", "Ball", "OnCollisionEnter");
        // Ground dust plays on the first ground hit of a shot and not on a second hit in the same
        // shot.
        Assert.True(dust.isPlaying);
        dust.Stop();
        Runner.Hit("Ground", "Ball", "OnCollisionEnter");
        Assert.False(dust.isPlaying);

        Runner.Hit("Ball", "StickyArea", "OnCollisionEnter");
        // The sticky area freezes the ball for about 2 s and then lets go, and the shot still
        // counts as a single hit.
        Assert.True(ball.isKinematic);
        Runner.Wait(2.1f);
        Assert.False(ball.isKinematic);
        Runner.Wait(1f);
        Assert.Equal(1, StageManager.Instance.GetHitCount());

        Shoot();
        // The sticky trap ends the stage even with shots left.
        Runner.Hit("Ball", "StickyTrap", "OnCollisionEnter");
        Runner.Wait(3.2f);
        Assert.True(StageManager.Instance.isGameOver);
        Assert.True(Shown("FailedUI"));
    }

    [Fact]
    public void Lives_RefillOverTimeUpToFull()
    {
        Runner.Boot();
        Static.s_lifeCount = 1;
        // The next life was due 30 minutes ago: that one and one more 20 minutes on.
        PlayerPrefs.SetString("LifeTime", (Static.NowTime() - 1800).ToString());
        Play();
        Assert.Equal(3, Static.s_lifeCount);
        Assert.Equal("3", Text("LivesText"));

        // Two hours back would earn more than the cap, so lives stop at 5 and the timer text
        // clears.
        PlayerPrefs.SetString("LifeTime", (Static.NowTime() - 7200).ToString());
        Runner.Wait(0.1f);
        Assert.Equal(5, Static.s_lifeCount);
        Assert.Equal("", Text("LivesTimer"));
    }
}
