using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title scene "Main": the persistent GameManager (made on the first visit), the services,
/// the camera and light, TitleUI with its texts, buttons and leaderboard popups, the lives, the
/// language toggles and the skill button.
/// TitleFeatures hangs the title's other screens on the canvas and on TitleUI's objects.
/// </summary>
public static class MainScene
{
    // Medals of ranks 1 to 3 (title and endless board) and the ten grade badges GradeImages loads.
    public static void Prefabs()
    {
        for (int i = 1; i <= 3; i++)
        {
            Badge(string.Format("Prefab/Infinite Medal_{0:00}", i));
            Badge(string.Format("Prefab/Infinite Medal_{0:00}_leader", i));
        }
        for (int i = 1; i <= 10; i++)
        {
            Badge(string.Format("Prefab/Grade_{0:00}", i));
        }
    }

    static void Badge(string path)
    {
        EngineHost.Prefab(path, () => Kit.UI(path.Substring("Prefab/".Length)));
    }

    public static void Build()
    {
        if (GameManager.Instance == null)
        {
            Kit.Obj("GameManager").AddComponent<GameManager>();
        }
        // UnityIap keeps itself across scene loads, so later visits find it.
        if (Object.FindObjectOfType<UnityIap>() == null)
        {
            Kit.Obj("UnityIap").AddComponent<UnityIap>();
        }
        Kit.Obj("GameCenterController").AddComponent<GameCenterController>();
        Kit.Obj("WebManager").AddComponent<WebManager>();
        Kit.Obj("AdMobScript").AddComponent<AdMobScript>();

        GradeImages grades = Kit.Obj("GradeImages").AddComponent<GradeImages>();
        grades.m_images = new Sprite[10];
        for (int i = 0; i < grades.m_images.Length; i++)
        {
            grades.m_images[i] = Resources.Load<Sprite>(string.Format("Grade/Grade_{0:00}", i + 1));
        }

        Camera camera = Kit.Obj("MainCamera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        // In front of the map, which lies on the z = 0 plane that StageSelectUI drags on.
        camera.transform.position = new Vector3(0f, 0f, -10f);

        Light light = Kit.Obj("Light").AddComponent<Light>();
        light.shadows = LightShadows.Soft;
        ShadowSwitch shadowSwitch = light.gameObject.AddComponent<ShadowSwitch>();

        Transform canvas = Kit.UI("Canvas").transform;
        TitleUI title = Kit.UI("TitleUI", canvas).AddComponent<TitleUI>();
        title.m_shadowSwitch = shadowSwitch;
        title.m_textGold = Kit.Text("TextGold", canvas);
        title.m_textInfiniteBest = Kit.Text("TextInfiniteBest", canvas);
        title.m_textWin = Kit.Text("TextWin", canvas);
        title.m_textLose = Kit.Text("TextLose", canvas);

        title.m_infiniteGRBg = Kit.UI("InfiniteRankBg", canvas);
        title.m_textInfiniteGR = Kit.Text("TextInfiniteRank", title.m_infiniteGRBg.transform);
        title.m_medalPivot = Kit.UI("MedalPivot", title.m_infiniteGRBg.transform).transform;
        title.m_pvpGRBg = Kit.UI("PvpRankBg", canvas);
        title.m_textPvpGR = Kit.Text("TextPvpRank", title.m_pvpGRBg.transform);
        title.m_pvpGrade = Kit.UI("PvpGrade", title.m_pvpGRBg.transform);

        Kit.Button("BtnPlay", canvas, title.PlayNormal);
        Kit.Lives(canvas);
        // Hidden until TitleUI shows it, once the endless mode is unlocked.
        Button infinite = Kit.Button("BtnInfinite", canvas);
        infinite.gameObject.SetActive(false);
        infinite.onClick.AddListener(() => title.PlayInfinite(infinite));
        title.m_btnInfinite = infinite.gameObject;
        title.m_infFinger = Kit.UI("FingerInfinite", infinite.transform, false);
        title.m_btnPvp = Kit.Button("BtnPvp", canvas, () => GameManager.Instance.MoveScene("MultiScene")).gameObject;
        title.m_pvpFinger = Kit.UI("FingerPvp", title.m_btnPvp.transform, false);

        Kit.Button("BtnInfiniteRank", canvas, title.OnShowInfiniteLeaderboard);
        Kit.Button("BtnPvpRank", canvas, title.OnShowPvpLeaderboard);
        Kit.Button("BtnLeaderboard", canvas, title.OnLeaderBoard);
        Kit.Toggle("ToggleShadow", canvas, title.ShadowOff, true);
        Transform languages = Kit.UI("Languages", canvas).transform;
        Language("ToggleEnglish", languages, "English", 0);
        Language("ToggleKorean", languages, "Korean", 1);

        SkillButtonUI skill = Kit.Button("SkillWeakWind", canvas).gameObject.AddComponent<SkillButtonUI>();
        skill.skillIndex = (int)Skill.WeakWind;
        skill.highlightObject = Kit.UI("SkillWeakWindOn", skill.transform, false);
        skill.GetComponent<Button>().onClick.AddListener(skill.Select);

        // The feature screens give these buttons their listeners.
        title.m_btnShop = Kit.Button("BtnShop", canvas);
        title.m_btnCharacter = Kit.Button("BtnCharacter", canvas);
        title.m_btnGotcha = Gotcha("BtnGotcha", canvas);
        title.m_btnGotchaInShop = Gotcha("BtnGotchaInShop", canvas);
        title.m_btnGatchaMaking = Kit.Button("BtnGotchaMaking", canvas).gameObject;
        title.m_facebookBtn = Kit.Button("BtnFacebook", canvas).gameObject;
        title.m_facebookGoldText = Kit.Text("TextFacebookGold", title.m_facebookBtn.transform).gameObject;
        title.m_guideDot = Kit.UI("GuideDot", canvas, false);

        title.m_popupEmptyBall = Popup("PopEmptyBall", canvas);
        title.m_popupThemeOpen = Popup("PopThemeOpen", canvas);
        title.m_popupAdEmpty = Popup("PopAdEmpty", canvas);
        title.m_popupAdCoin = Popup("PopAdCoin", canvas);
        title.m_popupInfiniteRank = RankPopup("PopInfiniteRank", "Infinite", canvas, false);
        title.m_popupPvpRank = RankPopup("PopPvpRank", "Pvp", canvas, true);

        TitleFeatures.Build(canvas, title);
    }

    // One of the language toggles, one on at a time.
    static void Language(string name, Transform parent, string language, int index)
    {
        Toggle toggle = Kit.Toggle(name, parent);
        LanguageToggle languageToggle = toggle.gameObject.AddComponent<LanguageToggle>();
        languageToggle.m_language = language;
        languageToggle.m_languageIndex = index;
        Kit.Group(toggle);
        toggle.onValueChanged.AddListener(languageToggle.SetLanguage);
    }

    // A gotcha button: the price shows with no cubes, else the owned count.
    static Button Gotcha(string name, Transform parent)
    {
        Button button = Kit.Button(name, parent);
        CubeGotch gotcha = button.gameObject.AddComponent<CubeGotch>();
        gotcha.m_price = Kit.UI(name + "Price", button.transform);
        gotcha.m_usage = Kit.UI(name + "Usage", button.transform);
        gotcha.m_usageCount = Kit.Text(name + "Count", gotcha.m_usage.transform);
        return button;
    }

    static GameObject Popup(string name, Transform parent)
    {
        GameObject popup = Kit.Popup(name, parent);
        Kit.CloseButton("BtnClose" + name.Substring(3), popup);
        return popup;
    }

    // A board popup: the rows go under KIND+"Rows", the player's own row is "My"+KIND.
    static GameObject RankPopup(string name, string kind, Transform parent, bool pvp)
    {
        GameObject popup = Popup(name, parent);
        PopRanking ranking = popup.AddComponent<PopRanking>();
        ranking.m_ranksParent = Kit.UI(kind + "Rows", popup.transform).transform;
        ranking.m_myRank = Row("My" + kind, popup.transform, pvp);
        ranking.m_rankList = EngineHost.Prefab<GameObject>(null, () => Row(kind + "Row", null, pvp).gameObject);
        return popup;
    }

    static RankList Row(string name, Transform parent, bool pvp)
    {
        RankList row = Kit.RankRow(name, parent);
        if (pvp)
        {
            row.m_rate = Kit.Text(name + "Rate", row.transform);
            row.m_grade = Kit.Image(name + "Grade", row.transform);
        }
        else
        {
            row.m_medalPivot = Kit.UI(name + "Medal", row.transform);
        }
        return row;
    }
}
