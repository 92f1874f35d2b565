/*
 * Builds the stage scene entirely in code. Prefabs registers the shared effect, coin, touch, wind
 * and rank-row prefabs, then one factory per stage under "Prefab/Stage/" plus the stage's prefab
 * name. Build creates the camera, a canvas holding the HUD, the dialogs and the popups collected
 * in a StageUI, and a shooter with its ball and character. It then hands all of these, together
 * with the three stage lists, to a new StageManager. Stage factories and Build read the static
 * prefab fields, so Prefabs must run before either of them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage scene ("Game"): StageManager with its StageUI, the shooter and its character, the
/// camera, the clear, fail and continue dialogs and the popups; and the stage prefabs that
/// StageManager loads from Resources/Prefab/Stage.
/// </summary>
public static class StageScene
{
    // Gold the fail dialog's refill button asks (FailedUI.OnUseCoinForFullLives, set on the button).
    public const int LIFE_GOLD = 200;

    /// <summary>
    /// Stage indexes run 0 to 3 in array order; entries that pass no level or limit get Easy and
    /// WindLimit.None from Info's defaults.
    /// </summary>
    static readonly StageInfo[] s_normal =
    {
        Info(0, "Stage_01", 0f),
        Info(1, "Stage_02", 1f),
        Info(2, "Stage_03", -1f),
        Info(3, "Stage_04", 0f, StageLevel.Normal, WindLimit.Weak),
    };
    /// <summary>
    /// The only hard stage, with a wind of -2.
    /// </summary>
    static readonly StageInfo[] s_hard = { Info(0, "Hard_01", -2f, StageLevel.Hard) };
    static readonly StageInfo[] s_infinite =
    {
        Info(0, "Infinite_01", 0f),
        Info(1, "Infinite_02", 0f, StageLevel.Normal, WindLimit.Weak),
        Info(2, "Infinite_03", 0f, StageLevel.Hard, WindLimit.Strong),
    };
    // The stage that holds the hazards.
    const string HAZARD_STAGE = "Stage_03";

    /// <summary>
    /// These fields are filled by Prefabs and read later by Stage, Sticky, Hole and Build; until
    /// Prefabs has run they hold null.
    /// </summary>
    static GameObject s_effect, s_coin, s_touch, s_wind, s_rankRow;

    /// <summary>
    /// Packs one stage's settings into a StageInfo, so each table entry above fits on one line.
    /// </summary>
    static StageInfo Info(int index, string prefab, float wind, StageLevel level = StageLevel.Easy, WindLimit limit = WindLimit.None)
    {
        return new StageInfo { index = index, prefabName = prefab, wind = wind, stageLevel = level, limitWind = limit };
    }

    /// <summary>
    /// Loads the clip from Resources under "Anim/"; a missing clip yields null, not an error.
    /// </summary>
    static AnimationClip Clip(string name)
    {
        return Resources.Load<AnimationClip>("Anim/" + name);
    }

    public static void Prefabs()
    {
        // The same hit effect becomes the particle prefab for the ground, water, sticky areas and
        // holes.
        s_effect = EngineHost.Prefab<GameObject>(null, () => Kit.Effect("HitEffect"));
        s_coin = EngineHost.Prefab<GameObject>(null, () => Kit.Effect("CoinParticle"));
        s_touch = EngineHost.Prefab<GameObject>(null, () =>
        {
            Image image = Kit.Image("TouchEffect", null);
            // Touch markers remove themselves after half a second, so ShotUI can spawn one per
            // touch without clearing them.
            image.gameObject.AddComponent<AutoDestroy>().maxTime = 0.5f;
            return image.gameObject;
        });
        // The wind prefab is registered before the stage loop, so s_wind is already set when any
        // stage factory reads it, whether the factory runs at once or later.
        s_wind = EngineHost.Prefab<GameObject>(null, Wind);
        s_rankRow = EngineHost.Prefab<GameObject>(null, () => Kit.RankRow("RankRow", null).gameObject);

        // The stage prefabs come from all three lists in one sequence: normal, then hard, then
        // infinite.
        List<StageInfo> all = new List<StageInfo>(s_normal);
        all.AddRange(s_hard);
        all.AddRange(s_infinite);
        // The position i in the combined list, not the stage's own index, picks the hole shift.
        // With four normal, one hard and three infinite stages, Hard_01 is at i = 4 and gets a
        // shift of 1, while Infinite_01 is at i = 5 and gets 2.
        for (int i = 0; i < all.Count; i++)
        {
            string name = all[i].prefabName;
            float x = i % 3;
            // name and x are declared inside the loop, so each lambda keeps its own stage's values
            // rather than the last iteration's.
            EngineHost.Prefab<GameObject>("Prefab/Stage/" + name, () => Stage(name, x));
        }
    }

    static ParticleSystem Particle(string name, Transform parent)
    {
        // The particle system sits on a new child object, so each stage has its own wind, calm and
        // dust particles.
        return Kit.Obj(name, parent).AddComponent<ParticleSystem>();
    }

    // The wind icons over each hole.
    static GameObject Wind()
    {
        GameObject go = Kit.Obj("Wind");
        // Three icons per side give WindCounter one slot for each wind strength up to 3.
        WindCounter counter = go.AddComponent<WindCounter>();
        counter.windLeftObject = new GameObject[3];
        counter.windRightObject = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            counter.windLeftObject[i] = Kit.Obj("WindLeft" + i, go.transform, false);
            counter.windRightObject[i] = Kit.Obj("WindRight" + i, go.transform, false);
        }
        return go;
    }

    /// <summary>
    /// Lays out one stage: a HoleManager with shooter and stage-number anchors, a ground area, two
    /// holes, and the hazards on the hazard stage only.
    /// </summary>
    static GameObject Stage(string name, float shift)
    {
        GameObject root = Kit.Obj(name);
        // HoleManager is on the root, so every hole made below is a child of the stage.
        HoleManager manager = root.AddComponent<HoleManager>();
        manager.WindPrefab = s_wind;
        manager.shooterPosition = Kit.Obj("ShooterPosition", root.transform).transform;
        manager.shooterPosition.position = new Vector3(-6f, -3f, 0f);
        manager.stageNumberPosition = Kit.Obj("StageNumberPosition", root.transform).transform;
        manager.stageNumberPosition.position = new Vector3(0f, 3.5f, 0f);
        manager.windParticle = Particle("WindParticle", root.transform);
        manager.noWindParticle = Particle("NoWindParticle", root.transform);

        GameObject ground = Kit.Obj("Ground", root.transform);
        ground.transform.position = new Vector3(0f, -4f, 0f);
        GroundArea area = ground.AddComponent<GroundArea>();
        area.particlePrefab = s_effect;
        area.particleSystem = Particle("GroundDust", ground.transform);

        manager.holeList = new List<HoleInfo>();
        for (int i = 0; i < 2; i++)
        {
            // Hole i sits at x = 1 + shift + 4i and y = -3 + 2i. With a shift of 2, hole 1 lands
            // at (3, -3) and hole 2 at (7, -1).
            manager.holeList.Add(Hole(manager, i + 1, new Vector3(1f + shift + 4f * i, -3f + 2f * i, 0f)));
        }

        // The hazards depend on the prefab name only, so any stage reusing "Stage_03" gets them
        // too.
        if (name == HAZARD_STAGE)
        {
            // Two sticky areas: one catches from both directions and lets play go on, the other
            // catches from above and ends the game.
            Sticky(root.transform, "StickyArea", StickyArea.Direction.Both, false);
            Sticky(root.transform, "StickyTrap", StickyArea.Direction.Up, true);

            GameObject water = Kit.Obj("Water", root.transform);
            water.transform.position = new Vector3(-1f, -3.5f, 0f);
            water.AddComponent<WaterArea>().particlePrefab = s_effect;

            GameObject bridge = Kit.Obj("Bridge", root.transform);
            bridge.AddComponent<MeshRenderer>();
            bridge.AddComponent<VisibleAfterShot>().doType = VisibleAfterShot.DoType.VisibleAfterShot;

            GameObject mover = Kit.Obj("Mover", root.transform);
            mover.transform.position = new Vector3(3f, 0f, 0f);
            // The mover's tween offsets it 2 units up from (3, 0). TweenAfterShot holds a
            // reference to the tween, and with StopAfterShot the tween halts once a shot is made.
            Tween tween = mover.AddComponent<Tween>();
            tween.m_moveOffset = new Vector3(0f, 2f, 0f);
            TweenAfterShot after = mover.AddComponent<TweenAfterShot>();
            after.tween = tween;
            after.doType = TweenAfterShot.DoType.StopAfterShot;
        }
        return root;
    }

    static void Sticky(Transform parent, string name, StickyArea.Direction direction, bool isGameOver)
    {
        GameObject go = Kit.Obj(name, parent);
        // The game-over trap sits at x = 4 and the plain area at x = 0, both at height 1, so the
        // two never overlap.
        go.transform.position = new Vector3(isGameOver ? 4f : 0f, 1f, 0f);
        go.AddComponent<BoxCollider>();
        StickyArea area = go.AddComponent<StickyArea>();
        area.stickyDirection = direction;
        // Both areas hold the ball for 2 seconds.
        area.stickTime = 2f;
        area.isGameOver = isGameOver;
        area.particlePrefab = s_effect;
    }

    // A hole: hidden until HoleManager opens it.
    static HoleInfo Hole(HoleManager manager, int number, Vector3 position)
    {
        // The hole is named "Hole1" or "Hole2" and parented to the HoleManager.
        GameObject go = Kit.Obj("Hole" + number, manager.transform, false);
        go.transform.position = position;
        Animation animation = go.AddComponent<Animation>();
        // Each clip is added under the same name that HoleInfo's showClip and hideClip use below,
        // so the names must stay in step.
        animation.AddClip(Clip("HoleShow"), "HoleShow");
        animation.AddClip(Clip("HoleHide"), "HoleHide");

        GolfHole hole = go.AddComponent<GolfHole>();
        hole.holeManager = manager;
        hole.particlePrefab = s_effect;
        hole.particleTarget = Kit.Obj("Cup", go.transform).transform;

        return new HoleInfo
        {
            target = animation,
            showClip = "HoleShow",
            hideClip = "HoleHide",
            isObjectHide = true,
            windPosition = Kit.Obj("WindPosition", go.transform).transform,
            hole = hole,
        };
    }

    public static void Build()
    {
        GameObject cameraObject = Kit.Obj("Main Camera");
        cameraObject.tag = "MainCamera";
        // The camera is orthographic and sits 10 units back, looking at the z = 0 plane that holds
        // the stage objects.
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        GameCamera gameCamera = cameraObject.AddComponent<GameCamera>();

        GameObject canvasObject = Kit.UI("Canvas");
        RectTransform canvas = (RectTransform)canvasObject.transform;
        // The canvas takes the screen size at the moment Build runs and does not follow later
        // resizes.
        canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
        canvas.pivot = new Vector2(0.5f, 0.5f);

        // StageUI is filled step by step: the HUD writes its own fields, and the lines below add
        // the dialogs and popups.
        StageUI ui = new StageUI();
        BuildHud(canvas, ui);
        ui.clearUI = BuildClear(canvas);
        ui.failedUI = BuildFailed(canvas);
        ui.continueUI = BuildContinue(canvas);
        // All three popups share TwoButtonPop, so each gets a hidden root with a "First" and a
        // "Second" button.
        ui.ratePop = TwoButtonPop<PopRate>("RatePop", canvas);
        ui.infinitePop = TwoButtonPop<PopProfessional>("InfinitePop", canvas);
        ui.pvpPop = TwoButtonPop<PopProfessional>("PvpPop", canvas);
        ui.ademptyPop = Kit.Popup("AdEmptyPop", canvas);
        Kit.CloseButton("AdEmptyClose", ui.ademptyPop);
        ui.shopPop = Kit.Shop(canvas);

        ShotUI shotUI = Kit.Add<ShotUI>("ShotUI", canvas);
        shotUI.canvas = canvas;
        // The same self-destroying touch marker is used for the start, cancel and end of a drag.
        shotUI.beginObject = shotUI.cancelObject = shotUI.endObject = s_touch;

        BuildLoadPanel(canvas);

        // The shooter carries the ball and the character; HoleManager puts it on the stage.
        GameObject shooter = Kit.Obj("Shooter");
        SlingShot sling = shooter.AddComponent<SlingShot>();
        sling.shotUI = shotUI;
        GameObject ball = Kit.Obj("Ball", shooter.transform);
        ball.transform.localPosition = new Vector3(0.5f, 0f, 0f);
        // The ball is a child of the shooter at 0.5 units to its right, so it moves wherever
        // HoleManager places the shooter.
        sling.ball = ball.AddComponent<Rigidbody>();
        ball.AddComponent<SphereCollider>();
        // The character is built only after sling.ball is set, because BuildCharacter reads the
        // ball's transform.
        sling.shotAnimation = BuildCharacter(shooter.transform, sling);
        // The camera follows the ball, not the shooter.
        gameCamera.target = ball.transform;

        Stage3dUI stage3dUI = Kit.Obj("Stage3dUI").AddComponent<Stage3dUI>();
        stage3dUI.textStageNumber = Kit.Text("StageNumber", stage3dUI.transform);

        StageManager manager = Kit.Obj("StageManager").AddComponent<StageManager>();
        manager.ui = ui;
        manager.shooter = shooter;
        manager.m_stage3dUI = stage3dUI;
        manager.m_parCoinObject = s_coin;
        manager.m_rankObject = s_rankRow;
        // Each Build gives the manager new lists, so adding or removing entries there leaves the
        // static arrays as they are.
        manager.m_stageInfos = new List<StageInfo>(s_normal);
        manager.m_hardStageInfos = new List<StageInfo>(s_hard);
        manager.m_infiniteStageInfos = new List<StageInfo>(s_infinite);
    }

    static void BuildHud(Transform canvas, StageUI ui)
    {
        Transform hud = Kit.UI("Hud", canvas).transform;
        ui.goldText = Kit.Text("GoldText", hud);

        BallCounter balls = Kit.Image("Balls", hud).gameObject.AddComponent<BallCounter>();
        balls.isAnimation = true;
        // Two ball backgrounds: the plain one first and the infinite-mode one second.
        balls.m_ballBgs = new[] { Resources.Load<Sprite>("UI/BallBg"), Resources.Load<Sprite>("UI/BallBgInfinite") };
        // Three ball icons, each able to play its own show and hide clip.
        balls.balls = new AnimationUI[3];
        for (int i = 0; i < balls.balls.Length; i++)
        {
            AnimationUI icon = Kit.Add<AnimationUI>("Ball" + i, balls.transform, false);
            icon.animation = icon.gameObject.AddComponent<Animation>();
            icon.showClip = Clip("BallShow");
            icon.hideClip = Clip("BallHide");
            balls.balls[i] = icon;
        }
        ui.balls = balls;

        // windImages[wind + 3] shows a wind of -3 to 3.
        ui.windImages = new GameObject[7];
        for (int i = 0; i < ui.windImages.Length; i++)
        {
            // The names run from "WindImage-3" at i = 0 to "WindImage3" at i = 6.
            ui.windImages[i] = Kit.UI("WindImage" + (i - 3), hud, false);
        }

        ui.flagImages = new[] { Resources.Load<Sprite>("UI/FlagEmpty"), Resources.Load<Sprite>("UI/FlagFull") };
        ui.stageFlags = new[] { Kit.Image("Flag1", hud), Kit.Image("Flag2", hud) };
        // The hole marks are created with no parent, so they sit outside the canvas.
        ui.holeMarks = new[] { Kit.Obj("HoleMark1", null, false).transform, Kit.Obj("HoleMark2", null, false).transform };

        ui.roundInfoBg = Kit.UI("RoundInfo", hud);
        ui.roundInfoText = Kit.Text("RoundText", ui.roundInfoBg.transform);
        ui.stageInfo = Kit.UI("StageInfo", hud);
        ui.stageInfoText = Kit.Text("StageText", ui.stageInfo.transform);

        ui.sceneSwitcher = Kit.Add<InfiniteSwitch>("InfiniteTop", hud);
        ui.infiniteToMain = Kit.Add<InfiniteSwitch>("InfiniteBottom", hud);
        ui.stageSceneSwitcher = Kit.Add<StageSwitch>("StageTop", hud);
        ui.stageToMain = Kit.Add<StageSwitch>("StageBottom", hud);

        Kit.Lives(hud);
    }

    // A dialog's "double the gold" popup; the dialog hooks its ad button.
    static GameObject BuildDouble(string name, Transform parent, GameObject buttonDouble)
    {
        PopDouble pop = Kit.Add<PopDouble>(name, parent, false);
        pop.m_textOriginGold = Kit.Text("OriginGold", pop.transform);
        pop.m_textDoubleGold = Kit.Text("DoubleGold", pop.transform);
        pop.m_btnAds = Kit.Button(name + "Ads", pop.transform);
        Kit.CloseButton(name + "Close", pop.gameObject);
        // The dialog's double button only opens the popup; the popup's own ad button does the
        // rest.
        buttonDouble.GetComponent<Button>().onClick.AddListener(() => pop.gameObject.SetActive(true));
        return pop.gameObject;
    }

    static ClearUI BuildClear(Transform canvas)
    {
        ClearUI clear = Kit.Add<ClearUI>("ClearUI", canvas, false);
        Transform t = clear.transform;
        clear.m_stringLevel = "STAGE {0}";
        clear.m_stringGold = "+{0}";
        clear.m_textLevel = Kit.Text("ClearLevel", t);
        clear.m_textGold = Kit.Text("ClearGold", t);
        clear.m_textDoubleGold = Kit.Text("ClearDoubleGold", t);
        clear.m_medals = new GameObject[3];
        for (int i = 0; i < clear.m_medals.Length; i++)
        {
            clear.m_medals[i] = Kit.UI("Medal" + i, t);
        }
        // The doubled-gold marker starts out hidden.
        clear.m_doubleAction = Kit.UI("ClearDoubled", t, false);
        clear.m_buttonDouble = Kit.Button("ClearDouble", t).gameObject;
        clear.m_popDouble = BuildDouble("ClearPopDouble", t, clear.m_buttonDouble);
        Kit.Button("ClearRestart", t, clear.Restart);
        Kit.Button("ClearNext", t, clear.NextStage);
        Kit.Button("ClearHome", t, clear.MoveTitle);
        return clear;
    }

    static FailedUI BuildFailed(Transform canvas)
    {
        FailedUI failed = Kit.Add<FailedUI>("FailedUI", canvas, false);
        Transform t = failed.transform;
        failed.m_stringLevel = "STAGE {0}";
        failed.m_textLevel = Kit.Text("FailLevel", t);
        failed.m_normalDescript = Kit.Text("FailCheers", t);
        // 0: the usual words; 1: out of lives.
        failed.m_descFailed = new[] { Kit.UI("FailDesc", t), Kit.UI("FailDescNoLives", t) };
        failed.m_buttonHome = Kit.Button("FailHome", t, failed.MoveTitle).gameObject;
        failed.m_buttonReplay = Kit.Button("FailRestart", t, failed.Restart).gameObject;
        failed.m_buttonAds = Kit.Button("FailAds", t, failed.OnShowAdsForFullLives).gameObject;
        // The lambda passes LIFE_GOLD, so changing that constant changes the refill price.
        failed.m_buttonCost = Kit.Button("FailCost", t, () => failed.OnUseCoinForFullLives(LIFE_GOLD)).gameObject;
        // This continue button is the only fail button whose object FailedUI is not given, so it
        // cannot be toggled from the dialog.
        Kit.Button("FailContinue", t, failed.OnUseGoldForContinue);
        return failed;
    }

    static ContinueUI BuildContinue(Transform canvas)
    {
        ContinueUI dialog = Kit.Add<ContinueUI>("ContinueUI", canvas, false);
        Transform t = dialog.transform;
        dialog.m_stringLevel = "ROUND {0}";
        dialog.m_stringGold = "+{0}";
        dialog.m_stringMessage = "{0} holes in a row";
        dialog.m_textLevel = Kit.Text("ContinueLevel", t);
        dialog.m_textGold = Kit.Text("ContinueGold", t);
        dialog.m_textDoubleGold = Kit.Text("ContinueDoubleGold", t);
        dialog.m_textMessage = Kit.Text("ContinueMessage", t);
        dialog.m_descFailed = new[] { Kit.UI("ContinueDesc", t) };
        dialog.m_imageLoading = Kit.UI("ContinueLoading", t);
        dialog.m_ranksParent = Kit.UI("Ranks", t).transform;
        dialog.m_myRank = Kit.RankRow("MyRank", t);
        dialog.m_doubleAction = Kit.UI("ContinueDoubled", t, false);
        dialog.m_buttonHome = Kit.Button("ContinueHome", t, dialog.MoveTitle).gameObject;
        Kit.Button("ContinueRestart", t, dialog.Restart);
        dialog.m_buttonContinue = Kit.Button("ContinueGoldButton", t, dialog.OnUseGoldForContinue).gameObject;
        // The price text is a child of the continue button, so it shows and hides along with it.
        dialog.m_textContinueGold = Kit.Text("ContinuePrice", dialog.m_buttonContinue.transform);
        dialog.m_buttonDouble = Kit.Button("ContinueDouble", t).gameObject;
        dialog.m_popDouble = BuildDouble("ContinuePopDouble", t, dialog.m_buttonDouble);
        return dialog;
    }

    // A rate, endless or versus popup and its two buttons: the dialogs set what each does.
    static T TwoButtonPop<T>(string name, Transform canvas) where T : PopProfessional
    {
        T pop = Kit.Add<T>(name, canvas, false);
        pop.m_btnFirst = Kit.Button(name + "First", pop.transform);
        pop.m_btnSecond = Kit.Button(name + "Second", pop.transform);
        return pop;
    }

    static void BuildLoadPanel(Transform canvas)
    {
        LoadScenePanel panel = Kit.Add<LoadScenePanel>("LoadScenePanel", canvas);
        panel.m_golfBallImg = Kit.Add<RawImage>("GolfBall", panel.transform);
        panel.m_sceneChangeImg = Kit.Image("SceneChange", panel.transform);
        // The plain text and its mask both read "LOADING".
        panel.m_loadingText = Kit.Text("Loading", panel.transform, "LOADING");
        panel.m_loadingTextMask = Kit.Text("LoadingMask", panel.transform, "LOADING");
    }

    static ShotAnimation BuildCharacter(Transform shooter, SlingShot sling)
    {
        GameObject character = Kit.Obj("Character", shooter);
        ShotAnimation shot = character.AddComponent<ShotAnimation>();
        shot.shooter = sling;
        shot.animation = character.AddComponent<Animation>();
        shot.GameStartClip = Clip("Character_Start");
        // Two clear clips are given in an array.
        shot.GameClearClip = new[] { Clip("Character_Clear01"), Clip("Character_Clear02") };
        shot.GameOverClip = Clip("Character_Fail");
        shot.ShotRightClip = Clip("Character_ShotRight");
        shot.ShotLeftClip = Clip("Character_ShotLeft");
        shot.ShotResetClip = Clip("Character_ShotReset");
        shot.ShotRightSmallClip = Clip("Character_ShotRightSmall");
        shot.ShotLeftSmallClip = Clip("Character_ShotLeftSmall");
        shot.ShotResetSmallClip = Clip("Character_ShotResetSmall");
        shot.ball = sling.ball.transform;

        CharacterStageDummy dummy = character.AddComponent<CharacterStageDummy>();
        // Body, head and stick meshes each sit under their own pivot, so a pivot can be turned
        // without touching the mesh.
        dummy.m_body = Kit.Obj("Body", Kit.Obj("BodyPivot", character.transform).transform).AddComponent<MeshFilter>();
        dummy.m_head = Kit.Obj("Head", Kit.Obj("HeadPivot", character.transform).transform).AddComponent<MeshFilter>();
        dummy.m_stick = Kit.Obj("Stick", Kit.Obj("StickPivot", character.transform).transform).AddComponent<MeshFilter>();
        // The stage character gets an empty list of extra body parts.
        dummy.m_bodyParts = new List<MeshFilter>();
        // The character turns its head pivot, the parent of the head mesh, toward the ball.
        shot.lookAtBall = dummy.m_head.transform.parent;
        return shot;
    }
}
