/*
 * Drives the title scene through the test runner. Each test sets fields on Static and calls Boot
 * to write them to saved data and start the game. It then taps, drags and waits on objects by
 * name, and checks which objects are shown, their texts and the active scene. The checks made
 * after Restart read Static fields rather than the screen. ServiceSettings flags set the ad and
 * store outcomes: NoAds makes ad loads fail, and storePays makes the store pay.
 */
using System.Globalization;
using GoogleMobileAds.Api;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The title's features: the map's stage spots, characters and enchanting, the daily and gift
/// wheels, the driller, achievements, the Facebook page, the shop and the cube gotcha button.
/// </summary>
public class TitleFeatureTests : GameTest
{
    // What is in Static now is what the game loads on start.
    static void Boot()
    {
        // Writes the three saved sets in turn, so the boot below reads the values the test put in
        // Static. A test that changes Static and calls Boot again, as the twentieth-stage test
        // does, boots with the new values.
        Static.SaveUserData();
        Static.SaveAchieveData();
        Static.SaveThemeOpenData();
        Runner.Boot();
    }

    // The ad network has no video to give from now on.
    static void NoAds()
    {
        // The flag alone does not act until a load runs, so the load request that follows makes
        // the ad fail now and the next spin finds no video.
        ServiceSettings.adsFailToLoad = true;
        RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), "test");
    }

    [Fact]
    public void ChoosingAnOpenStageStartsIt()
    {
        Static.s_highLevel = 1;
        Boot();
        // Stage buttons count from 1 while selectedStage counts from 0, so Stage2 with high level
        // 1 becomes stage 1 in normal mode 0.
        Runner.Tap("Stage2");

        Assert.Equal("Game", EngineHost.activeScene);
        Assert.Equal(1, GameManager.Instance.selectedStage);
        Assert.Equal(0, GameManager.Instance.gameMode);
    }

    [Fact]
    public void ChoosingALockedStageShowsTheWarningForAWhile()
    {
        // With the default high level, Stage2 is past the last open stage.
        Boot();
        Runner.Tap("Stage2");

        Assert.True(Shown("WarningPicket"));
        Assert.Equal("Main", EngineHost.activeScene);
        // The warning is checked gone after 2.1 seconds, so it stays up a little over two seconds
        // at most.
        Runner.Wait(2.1f);
        Assert.False(Shown("WarningPicket"));
    }

    [Fact]
    public void ChoosingAStageWithNoLivesOpensTheEmptyBallPopup()
    {
        Static.s_lifeCount = 0;
        Boot();
        Runner.Tap("Stage1");

        Assert.True(Shown("PopEmptyBall"));
        Assert.Equal("Main", EngineHost.activeScene);
    }

    [Fact]
    public void AHardRankNotBoughtIsBoughtForGold()
    {
        Static.s_highLevel = 20;
        Static.s_goldCount = 600;
        Boot();
        // Twenty cleared stages make hard rank 1 buyable, and its price of 500 gold is shown
        // before buying.
        Runner.Tap("HardStage1");
        Assert.Equal("500", Text("StagePopupCoins"));
        Assert.Equal("Main", EngineHost.activeScene);
        Runner.Tap("StagePopupBuyButton");

        Assert.False(Shown("StagePopup"));
        // 600 gold less the 500 price leaves 100. That amount, along with the opened theme, is
        // still in Static after Restart.
        Assert.Equal("100", Text("TextGold"));
        Assert.True(MapController.Instance.m_hardStageMedals[0].activeSelf);
        // Once bought, the rank's first medal is on and the next tap enters the game in mode 1.
        Runner.Tap("HardStage1");
        Assert.Equal("Game", EngineHost.activeScene);
        Assert.Equal(1, GameManager.Instance.gameMode);
        Restart();
        Assert.Equal(100, Static.s_goldCount);
        Assert.True(Static.s_themeOpenData[0].GetIsOpen());
    }

    [Fact]
    public void AHardRankWithTooLittleGoldOpensTheShop()
    {
        Static.s_highLevel = 20;
        // One gold short of the 500 price, so the buy tap opens the shop and neither the gold nor
        // the theme changes.
        Static.s_goldCount = 499;
        Boot();
        Runner.Tap("HardStage1");
        Runner.Tap("StagePopupBuyButton");

        Assert.True(Shown("ShopPopup"));
        Assert.Equal(499, Static.s_goldCount);
        Assert.False(Static.s_themeOpenData[0].GetIsOpen());
    }

    [Fact]
    public void EveryTwentiethStageAndHardRankWaitForTheirUnlock()
    {
        // A hard rank needs 20 stages per rank; stage 21 needs rank 1 bought.
        Static.s_highLevel = 19;
        // High level 19 is one short of the 20 a rank needs, so the tap shows the warning and not
        // the buy popup.
        Boot();
        Runner.Tap("HardStage1");
        Assert.True(Shown("WarningPicket"));
        Assert.False(Shown("StagePopup"));

        // Twenty stages open the hard rank, but Stage21 is still locked until that rank is bought.
        Static.s_highLevel = 20;
        Boot();
        Runner.Tap("Stage21");
        Assert.True(Shown("WarningPicket"));

        // Marks theme 0 open directly, as a purchase would. Both the rank (selectedHellStage 0)
        // and Stage21 (selectedStage 20) can then be entered.
        Static.s_themeOpenData[0].SetData(true, 2, 0);
        Boot();
        Runner.Tap("HardStage1");
        Assert.Equal("Game", EngineHost.activeScene);
        Assert.Equal(1, GameManager.Instance.gameMode);
        Assert.Equal(0, GameManager.Instance.selectedHellStage);

        // Boots again because the previous tap left the title for the game scene.
        Boot();
        Runner.Tap("Stage21");
        Assert.Equal("Game", EngineHost.activeScene);
        Assert.Equal(20, GameManager.Instance.selectedStage);
    }

    [Fact]
    public void AGuideButtonTheThemeButtonsAndADragMoveTheMap()
    {
        Boot();
        Transform row = Runner.Find("ThemeRow").transform;
        Runner.Tap("AchieveButton");
        // Achieve2Go is the second achievement row's link. After about five seconds the map has
        // scrolled so Stage21 sits at the row's local x 0, checked to two decimal places.
        Runner.Tap("Achieve2Go");
        Runner.Wait(5.1f);
        Assert.Equal(0f, row.InverseTransformPoint(Runner.Find("Stage21").transform.position).x, 2);

        float x = row.position.x;
        Runner.Tap("ThemeNextButton");
        Runner.Wait(3f);
        // The next-theme button shifts the row left by more than 60 units and then turns
        // non-interactable.
        Assert.True(row.position.x < x - 60f);
        Assert.False(Runner.Find("ThemeNextButton").GetComponent<Button>().interactable);

        // Dragging right brings the previous theme back.
        x = row.position.x;
        // A 600-unit drag to the right at a fixed height.
        Runner.Drag(new Vector3(300f, 360f, 0f), new Vector3(900f, 360f, 0f));
        Runner.Wait(3f);
        Assert.True(row.position.x > x + 60f);
        Assert.True(Runner.Find("ThemeNextButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ChoosingAnItemDressesBothFishAndSaves()
    {
        // Adds a second head at level 3, so Head2 exists to be chosen.
        Static.s_itemHead.Add(new ItemLevelInfo(1, 3));
        Boot();
        Runner.Tap("BtnCharacter");
        Runner.Tap("Head2");

        // The title fish and the stage fish both take the chosen head mesh, and the slot button
        // shows its image.
        Assert.Equal("Character/Head_02", CharacterDummy.Instance.m_head.mesh.name);
        Assert.Equal("Character/Head_02", CharacterStageDummy.Instance.m_head.mesh.name);
        Assert.Equal("Character/HeadImage_02", Runner.Find("CharacterButtonHead").GetComponent<Image>().sprite.name);
        Assert.Equal("Shark Head", Text("HeadName"));
        // With the first head at level 1 the total is +3 (the enchant test goes from there to +4),
        // so a level-3 head raises it by 2 to +5.
        Assert.Equal("+5", Text("TotalLevel"));
        Assert.False(Runner.Find("Head1").GetComponent<Toggle>().isOn);
        Assert.True(Shown("Head2Enchant"));
        Assert.False(Shown("Head1Enchant"));
        Restart();
        // s_headIndex counts from 0, so Head2 is saved as 1.
        Assert.Equal(1, Static.s_headIndex);
    }

    [Fact]
    public void ABodyWithNoOffsetLeavesBothFishWhereTheyStand()
    {
        // What choosing the first body saves: -100, no offset.
        Static.s_curCharacterPosY = -100;
        Boot();
        Assert.Equal((0f, 0f), (CharacterDummy.Instance.m_body.transform.parent.localPosition.y, CharacterDummy.Instance.m_head.transform.parent.localPosition.y));
        Assert.Equal(0f, CharacterStageDummy.Instance.m_body.transform.parent.localPosition.y);

        // After Play and 2.5 seconds of moving into the stage view, the stage fish still has no
        // offset.
        Runner.Tap("BtnPlay");
        Runner.Wait(2.5f);
        Assert.Equal(0f, CharacterStageDummy.Instance.m_body.transform.parent.localPosition.y);
    }

    [Fact]
    public void EnchantingRaisesTheLevelForItsPrice()
    {
        Static.s_goldCount = 1000;
        Boot();
        Runner.Tap("BtnCharacter");
        Runner.Tap("Body1Enchant");
        // Enchanting the body from level 1 costs 100 gold.
        Assert.Equal("100", Text("EnchantPrice"));
        Runner.Tap("EnchantOkButton");

        Assert.False(Shown("EnchantPopup"));
        Assert.Equal("+2", Text("Body1Level"));
        Assert.Equal("+4", Text("TotalLevel"));
        // 1000 less 100 leaves 900, and both the item level and the total rise by one.
        Assert.Equal("900", Text("TextGold"));
        Restart();
        Assert.Equal(2, Static.s_itemBody[0].m_level);
        Assert.Equal(900, Static.s_goldCount);
    }

    [Fact]
    public void EnchantingStopsAtTenAndNeedsTheGold()
    {
        // Level 9 with 950 gold: the enchant to 10 costs 900 (950 - 900 leaves the 50 checked at
        // the end), and the label then adds (MAX).
        Static.s_itemHead[0].m_level = 9;
        Static.s_goldCount = 950;
        Boot();
        Runner.Tap("BtnCharacter");
        Runner.Tap("Head1Enchant");
        Runner.Tap("EnchantOkButton");
        Assert.Equal("+10(MAX)", Text("Head1Level"));
        Assert.False(Shown("Head1Enchant"));

        // Chosen again, the item at 10 offers no enchant.
        Runner.Tap("Head1");
        Runner.Tap("Head1");
        Assert.False(Shown("Head1Enchant"));

        // The body at level 1 costs 100, more than the 50 left, so the shop opens and nothing is
        // spent.
        Runner.Tap("Body1Enchant");
        Runner.Tap("EnchantOkButton");
        Assert.True(Shown("ShopPopup"));
        Assert.Equal(1, Static.s_itemBody[0].m_level);
        Assert.Equal(50, Static.s_goldCount);
    }

    [Fact]
    public void TheDailyWheelSpinsAfterAnAdAndGrantsTheSectorItStopsOn()
    {
        Boot();
        Runner.Tap("DailySpinButton");
        // With ads available the spin goes ahead, and the close button stays hidden while the
        // wheel turns.
        Runner.Tap("SpinButton");
        Assert.False(Shown("SpinCloseButton"));
        Runner.Wait(1.1f);
        // Stop is tapped after a second of spinning; 2.5 more seconds let the wheel settle and the
        // result popup open.
        Runner.Tap("SpinStopButton");
        Runner.Wait(2.5f);

        Assert.True(Shown("SpinResultPopup"));
        Transform sectors = Runner.Find("Sectors").transform;
        Sector won = null;
        for (int i = 0; i < sectors.childCount; i++)
        {
            // The sector the wheel stopped on is the one scaled above 1.05. The loop keeps the
            // last such child.
            if (sectors.GetChild(i).localScale.x > 1.05f)
            {
                won = sectors.GetChild(i).GetComponent<Sector>();
            }
        }
        Assert.Equal("+" + won.m_GoldCount, Runner.Find("SpinResultPopup").GetComponent<PopSpinResult>().m_textGold.text);
        Assert.Equal(won.m_GoldCount > 0, Shown("SpinResultGold"));
        Restart();
        // Starting from 0 gold, 0 cubes and 5 lives, the saved counts equal the sector's prize,
        // plus the 5 lives for balls.
        Assert.Equal(won.m_GoldCount, Static.s_goldCount);
        Assert.Equal(won.m_CubeCount, Static.s_cubeCount);
        Assert.Equal(5 + won.m_BallCount, Static.s_lifeCount);
    }

    [Fact]
    public void TheDailyWheelWithNoAdOpensTheAdEmptyPopup()
    {
        Boot();
        // Ads are turned off after boot and before the spin, so the spin finds no video and the
        // close button stays shown.
        NoAds();
        Runner.Tap("DailySpinButton");
        Runner.Tap("SpinButton");

        Assert.True(Shown("PopAdEmpty"));
        Assert.True(Shown("SpinCloseButton"));
    }

    // The wheel is shuffled as the spin starts: each draw puts that kind of prize in front.
    [Theory]
    [InlineData(1, "Gold")]
    [InlineData(4, "Ball")]
    [InlineData(5, "Cube")]
    public void TheGiftWheelWhenDueSpinsAfterAnAdGrantsThePrizeShownAndRestartsTheCooldown(int seed, string kind)
    {
        // The timer is marked set up with its due time one second past, so the button reads
        // Available on boot.
        Static.s_isInitializedGiftTimer = true;
        Static.s_giftTime = Static.NowTime() - 1;
        Boot();
        Assert.Equal("Available", Text("GiftTimerText"));
        Runner.Tap("GiftButton");
        // Seeds the engine's random right before the ad tap, because the shuffle at spin start
        // decides which prize kind lands in front.
        UnityEngine.Random.InitState(seed);
        Runner.Tap("GiftAdButton");

        // Two hours from now (the game adds them as a float, to within a couple of minutes).
        Assert.InRange(Static.s_giftTime - Static.NowTime(), 7200 - 130, 7200 + 130);
        // At 7.5 seconds the result is not up yet; it appears within another 0.6.
        Runner.Wait(7.5f);
        Assert.False(Shown("GiftResultPopup"));
        Runner.Wait(0.6f);
        Transform prize = Runner.Find("GiftResultItem").transform.GetChild(0);
        Assert.Equal(kind + "Icon", prize.GetChild(0).name);
        // Parses the prize label, accepting a leading sign and thousands separators, so "+1,000"
        // gives 1000.
        int amount = int.Parse(prize.GetChild(1).GetComponent<Text>().text, NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
        Runner.Tap("GiftGetButton");
        Runner.Wait(1.1f);

        int gold = kind == "Gold" ? amount : 0;
        // Only a gold prize changes the title gold, which is shown with invariant thousands
        // separators.
        Assert.Equal(gold.ToString("N0", CultureInfo.InvariantCulture), Text("TextGold"));
        Restart();
        Assert.Equal(gold, Static.s_goldCount);
        Assert.Equal(5 + (kind == "Ball" ? amount : 0), Static.s_lifeCount);
        Assert.Equal(kind == "Cube" ? amount : 0, Static.s_cubeCount);
    }

    [Fact]
    public void TheDrillerPaysATapAGoldUntilTheAdThenTheFishShows()
    {
        Static.s_drillerClickCount = 2;
        Boot();
        Runner.Tap("Driller");
        // The first tap pays 1 gold. After three taps the title shows 2, and the ad popup appears
        // from the second tap on.
        Assert.Equal(1, Static.s_goldCount);
        Assert.False(Shown("DrillerAdPopup"));
        Runner.Tap("Driller");
        Assert.True(Shown("DrillerAdPopup"));
        Runner.Tap("Driller");
        Assert.Equal("2", Text("TextGold"));

        // After the ad the driller gives way to the fish, and a Restart followed by a plain boot
        // keeps it that way.
        Runner.Tap("DrillerAdButton");
        Assert.False(Shown("Driller"));
        Assert.True(Shown("DrillerFish"));
        Restart();
        Assert.Equal(2, Static.s_goldCount);
        // Calls Runner.Boot rather than Boot, so what the game saved itself is what loads.
        Runner.Boot();
        Assert.False(Shown("Driller"));
        Assert.True(Shown("DrillerFish"));
    }

    [Fact]
    public void AFullAchievementRowPaysOnceAndTheDotGoesOutWhenNoneIsLeft()
    {
        // Marks stages 0 to 40, that is 41, as cleared with the same data.
        for (int i = 0; i < 40; i++)
        {
            Static.s_mapData[i].SetData(true, 2, 1);
        }
        Static.s_mapData[40].SetData(true, 2, 1);
        Boot();
        Runner.Tap("AchieveButton");
        Assert.True(Shown("GuideDot"));
        // 41 cleared stages fill two rows of 20 and leave 1 of 20 in the third, so only rows 1 and
        // 2 offer rewards.
        Assert.Equal("<color=#FF6363FF>1</color>/20", Text("Achieve3Medals"));
        Assert.False(Shown("Achieve3Reward"));

        Runner.Tap("Achieve1Reward");
        // Each full row pays 1000. The dot stays while one reward is left, goes out after the
        // second, and 2000 is saved.
        Assert.Equal("1,000", Text("TextGold"));
        Assert.True(Shown("GuideDot"));
        Runner.Tap("Achieve2Reward");
        Assert.False(Shown("GuideDot"));
        Restart();
        Assert.Equal(2000, Static.s_goldCount);

        Runner.Boot();
        Runner.Tap("AchieveButton");
        // After a restart the paid row shows as cleared with no reward button, and no dot returns.
        Assert.False(Shown("Achieve1Reward"));
        Assert.True(Shown("Achieve1Clear"));
        Assert.False(Shown("GuideDot"));
    }

    [Fact]
    public void TheFacebookPagePaysOnceADay()
    {
        Boot();
        // The day's first visit shows the coin offer; opening pays 500 and closes the panel.
        Runner.Tap("FacebookSign");
        Assert.True(Shown("FacebookCoins"));
        Runner.Tap("FacebookOpenButton");
        Assert.False(Shown("FacebookPanel"));
        Assert.Equal("500", Text("TextGold"));
        // Opening again the same day through BtnFacebook pays nothing more.
        Runner.Tap("BtnFacebook");
        Runner.Tap("FacebookOpenButton");
        Assert.Equal(500, Static.s_goldCount);

        Restart();
        Assert.Equal(500, Static.s_goldCount);
        // After a restart the sign shows the no-coins state.
        Runner.Boot();
        Runner.Tap("FacebookSign");
        Assert.True(Shown("FacebookNoCoins"));
        Assert.False(Shown("FacebookCoins"));
    }

    [Fact]
    public void AShopPurchaseEndsUnpaidAndGrantsNothing()
    {
        Boot();
        Runner.Tap("BtnShop");
        Assert.True(Shown("ShopPopup"));
        Assert.Equal("5,500", Runner.Find("gold_pack_2").transform.Find("Amount").GetComponent<Text>().text);
        // By default the store does not pay, so the purchase ends as failed and no gold is shown
        // or saved.
        Runner.Tap("gold_pack_2");

        Assert.Equal("Purchase failed.", Text("ShopMessageText"));
        Assert.Equal("0", Text("TextGold"));
        Restart();
        Assert.Equal(0, Static.s_goldCount);
    }

    [Fact]
    public void APaidPurchaseWithoutAValidReceiptGrantsNothing()
    {
        Boot();
        // The store pays here, but its receipt does not pass, so no cubes are granted and the
        // gotcha price stays shown.
        ServiceSettings.storePays = true;
        Runner.Tap("BtnShop");
        Runner.Tap("cube_pack_1");

        Assert.Equal("Purchase failed.", Text("ShopMessageText"));
        Assert.Equal(0, Static.s_cubeCount);
        Assert.True(Shown("BtnGotchaPrice"));
    }

    [Fact]
    public void TheGotchaButtonShowsTheCubesOwnedOrThePrice()
    {
        Boot();
        // With 0 cubes the button shows the price rather than usage.
        Assert.True(Shown("BtnGotchaPrice"));
        Assert.False(Shown("BtnGotchaUsage"));

        // 1200 cubes hide the price and show as a count with a thousands separator.
        Static.s_cubeCount = 1200;
        Boot();
        Assert.False(Shown("BtnGotchaPrice"));
        Assert.Equal("1,200", Text("BtnGotchaCount"));
    }
}
