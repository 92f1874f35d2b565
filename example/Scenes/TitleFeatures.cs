/*
 * Builds the title scene's map and side features in code. Prefabs registers a coin particle and
 * three gift item prefabs. Build, called once TitleUI exists, runs the feature builders in a fixed
 * order: BuildMap runs first, because BuildCharacters places the stage dummy under the map's theme
 * row. Each builder makes its popups on the shared canvas, fills its component's fields and wires
 * buttons to those components' methods. The static tables (map spots, item names, wheel sectors)
 * set what gets created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The title scene's features: the map and its stage spots, the character popup, the daily and
/// gift wheels, the driller, achievements, the Facebook sign and the shop.
/// </summary>
public static class TitleFeatures
{
    const string FACEBOOK_URL = "https://www.facebook.com/golfshot";

    // Map spots: name, stage index (a hard spot holds its rank), hard.
    static readonly (string name, int index, bool hard)[] s_spots =
    {
        ("Stage1", 0, false), ("Stage2", 1, false), ("Stage3", 2, false), ("HardStage1", 0, true), ("Stage21", 20, false),
    };

    // Character items by CharacterItem.ItemType (head, body, stick), by item index.
    static readonly string[] s_itemKinds = { "Head", "Body", "Stick" };
    /// <summary>
    /// Row t holds the names for item kind t, so each row must have as many entries as that kind
    /// has items.
    /// </summary>
    static readonly string[][] s_itemNames =
    {
        new[] { "Basic Head", "Shark Head", "Whale Head" },
        new[] { "Basic Body", "Shark Body", "Whale Body" },
        new[] { "Basic Stick", "Gold Stick", "Trident" },
    };
    /// <summary>
    /// Only body items read this, by item index, so it needs one value per body name.
    /// </summary>
    static readonly float[] s_bodyPosY = { -100f, 0.1f, -0.05f };

    // Daily wheel sectors, in 30-degree steps.
    static readonly int[] s_sectorGold = { 100, 0, 0, 200, 0, 50, 300, 0, 0, 500, 0, 0 };
    /// <summary>
    /// The cube and ball tables pair with s_sectorGold by position, and the sector loop runs over
    /// s_sectorGold's length. All three therefore need the same 12 entries, which at 30 degrees
    /// each fill the circle.
    /// </summary>
    static readonly int[] s_sectorCube = { 0, 1, 0, 0, 2, 0, 0, 0, 3, 0, 0, 1 };
    static readonly int[] s_sectorBall = { 0, 0, 1, 0, 0, 1, 0, 2, 0, 0, 3, 0 };

    static GameObject s_coinParticle;
    static GameObject[] s_giftItems;

    public static void Prefabs()
    {
        // The type argument is left to inference from the lambda's return type.
        s_coinParticle = EngineHost.Prefab(null, () => Kit.Effect("CoinParticle"));
        // GiftSpin wants ball, gold and cube at 0, 1, 2, each with its amount as the second child.
        s_giftItems = System.Array.ConvertAll(new[] { "Ball", "Gold", "Cube" }, kind => EngineHost.Prefab(null, () =>
        {
            GameObject item = Kit.UI("Gift" + kind);
            Kit.Image(kind + "Icon", item.transform);
            Kit.Text("Amount", item.transform);
            return item;
        }));
    }

    // Called by MainScene.Build once TitleUI and its objects exist.
    public static void Build(Transform canvas, TitleUI title)
    {
        // Later builders depend on what BuildMap returns, so it must stay first.
        StageSelectUI select = BuildMap(canvas);
        BuildCharacters(canvas, title, select.themeArea.transform);
        BuildDailySpin(canvas);
        BuildGiftSpin(canvas);
        BuildDriller(canvas);
        BuildAchievements(canvas);
        BuildFacebook(canvas, title);
        BuildShop(canvas, title);
    }

    static StageSelectUI BuildMap(Transform canvas)
    {
        // StageSelectUI asks it whether a touch is on the UI.
        Kit.Obj("EventSystem").AddComponent<EventSystem>();
        GameObject map = Kit.Obj("Map");
        map.AddComponent<AudioSource>();
        MapController controller = map.AddComponent<MapController>();
        StageSelectUI select = map.AddComponent<StageSelectUI>();
        // One theme covers 20 stages; the spot loop below divides by this.
        select.stageInterval = 20;
        select.themeArea = Kit.Obj("ThemeRow", map.transform).AddComponent<ThemeArea>();
        // The guide buttons slide MapView; the theme buttons and drags slide ThemeRow above it.
        controller.m_map = Kit.Obj("MapView", select.themeArea.transform).transform;
        select.themes = new GameObject[2];
        for (int i = 0; i < select.themes.Length; i++)
        {
            select.themes[i] = Kit.Obj("Theme" + (i + 1), controller.m_map);
            // Themes are placed moveSpace apart, using whatever value ThemeArea holds right after
            // AddComponent; theme 0 is at x = 0.
            select.themes[i].transform.localPosition = new Vector3(i * select.themeArea.moveSpace, 0f, 0f);
        }
        select.PrevButton = Kit.Button("ThemePrevButton", canvas, select.MoveToPrev);
        select.NextButton = Kit.Button("ThemeNextButton", canvas, select.MoveToNext);

        StagePopupUI popup = Kit.Popup("StagePopup", canvas).AddComponent<StagePopupUI>();
        popup.stageSelectUI = select;
        popup.m_textLevel = Kit.Text("StagePopupLevel", popup.transform);
        popup.m_textNeedCoins = Kit.Text("StagePopupCoins", popup.transform);
        Kit.Button("StagePopupBuyButton", popup.transform, popup.OnOpenTheme);
        Kit.Button("StagePopupCloseButton", popup.transform, popup.Hide);
        select.stagePopupUI = popup;

        List<GameObject> medals = new List<GameObject>();
        foreach (var s in s_spots)
        {
            // A normal spot's theme is its index divided by 20, and a hard spot's theme is its
            // index. Stage21 (index 20) goes in theme 1 and HardStage1 in theme 0. Only two themes
            // exist, so normal indexes must stay below 40 and hard indexes below 2.
            int theme = s.hard ? s.index : s.index / select.stageInterval;
            GameObject go = Kit.Obj(s.name, select.themes[theme].transform);
            // Normal spots step 3 units right per stage from x = -28 and alternate between y = 0
            // and y = 2. Stage2 (index 1) lands at (-25, 2), and Stage21 at (-28, 0), the start of
            // its theme. Hard spots all sit at (30, 5).
            go.transform.localPosition = s.hard ? new Vector3(30f, 5f, 0f) : new Vector3(s.index % 20 * 3f - 28f, s.index % 2 * 2f, 0f);
            StageSpotUI spot = go.AddComponent<StageSpotUI>();
            spot.stageIndex = s.index;
            spot.isHardMode = s.hard;
            spot.stageSelectUI = popup;
            if (s.hard)
            {
                // Only hard spots get an "Open" child, and MapController receives these in s_spots
                // order.
                medals.Add(Kit.Obj(s.name + "Open", go.transform, false));
            }
        }
        controller.m_hardStageMedals = medals.ToArray();
        controller.m_warningPicket = Kit.Popup("WarningPicket", canvas);
        Kit.Text("WarningPicketText", controller.m_warningPicket.transform, "Clear the stages before it first!");
        return select;
    }

    static void BuildCharacters(Transform canvas, TitleUI title, Transform map)
    {
        // Kit.Characters runs before the dummies and the popup are made.
        Kit.Characters();

        GameObject fish = Kit.Obj("CharacterDummy");
        // Dummy returns the body, fin, head and stick meshes in that order; the indexes below
        // depend on it.
        MeshFilter[] m = Dummy(fish);
        CharacterDummy dummy = fish.AddComponent<CharacterDummy>();
        dummy.m_body = m[0];
        dummy.m_bodyParts = new List<MeshFilter> { m[1] };
        dummy.m_head = m[2];
        dummy.m_stick = m[3];
        // The variable is reused for the second fish, which sits under the theme row passed in by
        // Build.
        fish = Kit.Obj("StageDummy", map);
        m = Dummy(fish);
        CharacterStageDummy stageDummy = fish.AddComponent<CharacterStageDummy>();
        stageDummy.m_body = m[0];
        stageDummy.m_bodyParts = new List<MeshFilter> { m[1] };
        stageDummy.m_head = m[2];
        stageDummy.m_stick = m[3];

        HeadImage head = Kit.Add<HeadImage>("CharacterButtonHead", title.m_btnCharacter.transform);
        head.m_headImage = head.gameObject.AddComponent<Image>();

        GameObject pop = Kit.Popup("CharacterPopup", canvas);
        // The title's character button opens this popup.
        title.m_btnCharacter.onClick.AddListener(() => pop.SetActive(true));
        Kit.CloseButton("CharacterCloseButton", pop);
        PopCharacter character = pop.AddComponent<PopCharacter>();
        character.m_textHeadName = Kit.Text("HeadName", pop.transform);
        character.m_textBodyName = Kit.Text("BodyName", pop.transform);
        character.m_textTotalLine = Kit.Text("TotalLevel", pop.transform);
        for (int t = 0; t < s_itemKinds.Length; t++)
        {
            Transform list = Kit.UI(s_itemKinds[t] + "List", pop.transform).transform;
            for (int i = 0; i < s_itemNames[t].Length; i++)
            {
                // The loop counter t is cast straight to ItemType, so s_itemKinds must follow the
                // enum's order.
                ItemRow(list, (CharacterItem.ItemType)t, i);
            }
        }
        character.m_popEnchant = Kit.Popup("EnchantPopup", pop.transform);
        character.m_textEnchantPrice = Kit.Text("EnchantPrice", character.m_popEnchant.transform);
        character.m_btnEnchantOk = Kit.Button("EnchantOkButton", character.m_popEnchant.transform);
        Kit.CloseButton("EnchantCancelButton", character.m_popEnchant);
    }

    // A fish: body mesh and its fin under the body pivot, head and stick meshes under theirs.
    static MeshFilter[] Dummy(GameObject root)
    {
        string n = root.name;
        Transform body = Kit.Obj(n + "Body", root.transform).transform;
        return new[]
        {
            Kit.Obj(n + "BodyMesh", body).AddComponent<MeshFilter>(),
            Kit.Obj(n + "FinMesh", body).AddComponent<MeshFilter>(),
            Kit.Obj(n + "HeadMesh", Kit.Obj(n + "Head", root.transform).transform).AddComponent<MeshFilter>(),
            Kit.Obj(n + "StickMesh", Kit.Obj(n + "Stick", root.transform).transform).AddComponent<MeshFilter>(),
        };
    }

    static void ItemRow(Transform list, CharacterItem.ItemType type, int index)
    {
        // The object name is the kind plus a 1-based number; the second body item becomes "Body2".
        string name = s_itemKinds[(int)type] + (index + 1);
        // Only the first item of each kind starts switched on.
        Toggle toggle = Kit.Toggle(name, list, null, index == 0);
        // ItemData shows the check mark while the item is chosen.
        toggle.graphic = Kit.Image("Checkmark", toggle.transform);
        CharacterItem item = toggle.gameObject.AddComponent<CharacterItem>();
        item.m_itemType = type;
        item.m_itemIndex = index;
        item.m_itemName = s_itemNames[(int)type][index];
        if (type == CharacterItem.ItemType.Body)
        {
            // Head and stick items keep their default height.
            item.m_bodyPosY = s_bodyPosY[index];
        }
        ItemData data = toggle.gameObject.AddComponent<ItemData>();
        data.m_imageItem = Kit.Image(name + "Icon", toggle.transform);
        data.m_itemLevel = Kit.Text(name + "Level", toggle.transform);
        data.m_itemStars = new Image[3];
        for (int i = 0; i < data.m_itemStars.Length; i++)
        {
            data.m_itemStars[i] = Kit.Image(name + "Star" + (i + 1), toggle.transform);
        }
        data.m_btnEnchant = Kit.Button(name + "Enchant", toggle.transform);
        // Only the first item's enchant button starts visible, matching the one toggle that starts
        // on.
        data.m_btnEnchant.gameObject.SetActive(index == 0);
        Kit.Group(toggle);
        // The new value is ignored, so OnSetItem runs both when a toggle turns on and when it
        // turns off.
        toggle.onValueChanged.AddListener(isOn => item.OnSetItem());
    }

    static void BuildDailySpin(Transform canvas)
    {
        GameObject pop = Kit.Popup("DailySpinPopup", canvas);
        Kit.Button("DailySpinButton", canvas, () => pop.SetActive(true));
        DailySpin spin = pop.AddComponent<DailySpin>();
        AnimatorCallback animator = Kit.Add<AnimatorCallback>("Wheeler", pop.transform);
        animator.m_animator = animator.gameObject.AddComponent<Animator>();
        // State names and lengths pair by position: the start and loop states last 1 second each,
        // and the stop state 2.
        animator.m_stateNames = new[] { "Wheeler_start", "Wheeler_start_loop", "Wheeler_start_Stop" };
        animator.m_stateLengths = new[] { 1f, 1f, 2f };
        spin.m_animator = animator;
        spin.m_wheeler = Kit.UI("Wheel", animator.transform).transform;
        spin.m_sectorsParent = Kit.UI("Sectors", spin.m_wheeler).transform;
        for (int i = 0; i < s_sectorGold.Length; i++)
        {
            Sector sector = Kit.Add<Sector>("Sector" + (i + 1), spin.m_sectorsParent);
            // Sector i is turned 30i degrees clockwise, so sector 4 (i = 3, 200 gold) faces -90
            // degrees.
            sector.transform.localRotation = Quaternion.Euler(0f, 0f, -30f * i);
            sector.m_GoldCount = s_sectorGold[i];
            sector.m_CubeCount = s_sectorCube[i];
            sector.m_BallCount = s_sectorBall[i];
        }
        spin.m_button = Kit.Button("SpinButton", pop.transform, spin.OnSpin);
        spin.m_buttonStop = Kit.Button("SpinStopButton", pop.transform, spin.OnStop);
        spin.m_buttonStop.gameObject.AddComponent<Image>();
        spin.m_buttonClose = Kit.CloseButton("SpinCloseButton", pop);

        GameObject popResult = Kit.Popup("SpinResultPopup", canvas);
        PopSpinResult result = popResult.AddComponent<PopSpinResult>();
        result.m_textGold = RewardRow(popResult.transform, "SpinResultGold");
        result.m_textCube = RewardRow(popResult.transform, "SpinResultCube");
        result.m_textBall = RewardRow(popResult.transform, "SpinResultBall");
        // RewardRow returns the amount text, whose parent is the whole row, so each of these
        // fields gets a row with its icon included.
        result.m_gold = result.m_textGold.transform.parent.gameObject;
        result.m_cube = result.m_textCube.transform.parent.gameObject;
        result.m_ball = result.m_textBall.transform.parent.gameObject;
        Kit.CloseButton("SpinResultOkButton", popResult);
        spin.m_popSpinResult = result;
    }

    // A reward row (icon and amount); returns the amount.
    static Text RewardRow(Transform parent, string name)
    {
        GameObject row = Kit.UI(name, parent);
        Kit.Image(name + "Icon", row.transform);
        return Kit.Text(name + "Text", row.transform);
    }

    static void BuildGiftSpin(Transform canvas)
    {
        GameObject pop = Kit.Popup("GiftPopup", canvas);
        GiftSpin gift = pop.AddComponent<GiftSpin>();
        Button box = Kit.Button("GiftButton", canvas, gift.OnShowPopup);
        // A timer text sits on the gift button itself.
        box.gameObject.AddComponent<GiftTimer>().m_timerText = Kit.Text("GiftTimerText", box.transform);
        gift.m_spinAnimation = Kit.Add<Animation>("GiftReel", pop.transform);
        gift.m_spinAnimation.clip = new AnimationClip { name = "GiftSpin", length = 7f };
        gift.m_listParent = Kit.UI("GiftList", gift.m_spinAnimation.transform).transform;
        gift.m_blackBg = Kit.Add<CanvasGroup>("GiftBlackBg", pop.transform);
        Kit.Button("GiftAdButton", gift.m_blackBg.transform, gift.OnShowAdsForGift);
        Kit.CloseButton("GiftCloseButton", pop, gift.m_blackBg.transform);
        gift.m_popupResult = Kit.Popup("GiftResultPopup", pop.transform);
        gift.m_popupResultItemParent = Kit.UI("GiftResultItem", gift.m_popupResult.transform).transform;
        Kit.Button("GiftGetButton", gift.m_popupResult.transform, gift.OnGetGift);
        gift.m_itemObject = s_giftItems;
        // The ball, gold and cube amounts are separate arrays of different lengths.
        gift.m_giftBall = new[] { 1, 3 };
        gift.m_giftGold = new[] { 100, 300, 1000 };
        gift.m_giftCube = new[] { 1, 5 };
    }

    static void BuildDriller(Transform canvas)
    {
        Driller driller = Kit.Obj("Driller").AddComponent<Driller>();
        driller.m_coinParticle = s_coinParticle;
        driller.m_coinParent = Kit.Obj("DrillerCoins").transform;
        driller.m_goldBox = Kit.UI("DrillerGoldBox", canvas);
        // The gold box is the only object in the driller's list.
        driller.m_objects = new[] { driller.m_goldBox };
        driller.m_adsPopup = Kit.Popup("DrillerAdPopup", canvas);
        Kit.Button("DrillerAdButton", driller.m_adsPopup.transform, driller.OnShowAds);
        Kit.CloseButton("DrillerAdCloseButton", driller.m_adsPopup);
        Kit.Obj("DrillerFish").AddComponent<DrillerFish>();
    }

    static void BuildAchievements(Transform canvas)
    {
        GameObject pop = Kit.Popup("AchievePopup", canvas);
        Kit.Button("AchieveButton", canvas, () => pop.SetActive(true));
        Kit.CloseButton("AchieveCloseButton", pop);
        Transform rows = Kit.UI("AchieveRows", pop.transform).transform;
        // One row is made per entry in Static.s_achieveData, so the row count follows that data.
        for (int i = 0; i < Static.s_achieveData.Count; i++)
        {
            string n = "Achieve" + (i + 1);
            ButtonInit row = Kit.Add<ButtonInit>(n + "Row", rows);
            row.m_index = i;
            row.m_imageCheck = Kit.UI(n + "Check", row.transform);
            row.m_imageClear = Kit.UI(n + "Clear", row.transform);
            row.m_dot = Kit.UI(n + "Dot", row.transform);
            row.m_imageCool = Kit.Image(n + "Gauge", row.transform);
            row.m_btnReward = Kit.Button(n + "Reward", row.transform);
            row.m_textMedal = Kit.Text(n + "Medals", row.transform);
            // Goes to the row's first map.
            GuideButton go = Kit.Add<GuideButton>(n + "Go", row.transform);
            // Row i goes to map i * 20 + 1: row 0 to map 1, row 2 to map 41.
            int map = i * 20 + 1;
            go.onClick.AddListener(() => go.OnMoveMap(map));
            // Listeners run in the order they were added, so the map move starts before the popup
            // closes.
            go.onClick.AddListener(() => pop.SetActive(false));
        }
    }

    static void BuildFacebook(Transform canvas, TitleUI title)
    {
        GameObject panel = Kit.Popup("FacebookPanel", canvas);
        FacebookPage page = panel.AddComponent<FacebookPage>();
        page.m_imageCoins = Kit.UI("FacebookCoins", panel.transform);
        page.m_descNoCoins = Kit.UI("FacebookNoCoins", panel.transform);
        GanPanObject open = Kit.Button("FacebookOpenButton", panel.transform).gameObject.AddComponent<GanPanObject>();
        // The open button passes the page URL constant to GoToUrl.
        open.GetComponent<Button>().onClick.AddListener(() => open.GoToUrl(FACEBOOK_URL));
        GanPanObject close = Kit.Button("FacebookCloseButton", panel.transform).gameObject.AddComponent<GanPanObject>();
        close.GetComponent<Button>().onClick.AddListener(() => close.Destroy());
        // The signboard on the map opens the page when touched, as does the title's button.
        Kit.Obj("FacebookSign").AddComponent<GanPanButton>().m_ganpanParent = panel;
        title.m_facebookBtn.GetComponent<Button>().onClick.AddListener(() => panel.SetActive(true));
    }

    static void BuildShop(Transform canvas, TitleUI title)
    {
        PopShop shop = Kit.Shop(canvas);
        GameObject pop = shop.gameObject;
        // The gotcha button moves into the shop popup and keeps its local position, since
        // worldPositionStays is false.
        title.m_btnGotchaInShop.transform.SetParent(pop.transform, false);
        // The title's shop button shows the same PopShop that Kit.Shop created here.
        title.m_btnShop.onClick.AddListener(shop.Show);
    }
}
