/*
 * Builds the two match scenes and their map prefabs in code. Prefabs registers one map prefab per
 * index, each made by Map with a MultiSceneManager, two shooter anchors and the wind particles.
 * BuildMulti and BuildNearby each create their own manager and the objects only their scene uses,
 * after calling Match, which builds the shared camera, characters, top bar, pause popup, start and
 * result panels and shop and returns the canvas. Match and the panel builders hold the manager as
 * dynamic, so one set of field assignments and button callbacks serves both manager types, bound
 * at run time.
 */
using System.Collections.Generic;
using LostPolygon.AndroidBluetoothMultiplayer;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two match scenes: "MultiScene" (MultiManager over the Play Games room) and "NearbyScene"
/// (NearByManager over the nearby link). Both hold the same characters, top bar, panels and shop,
/// built by Match(); the map prefabs that the handshake loads are shared too.
/// </summary>
public static class MatchScenes
{
    // Both managers draw the map from 0 to m_maxMapIndex - 1 (5).
    const int MapCount = 5;
    /// <summary>
    /// Shared by the emoticon buttons in MultiScene and by the emoticon objects each character
    /// gets.
    /// </summary>
    const int EmoticonCount = 4;
    /// <summary>
    /// Each character gets this many inactive guide dot objects.
    /// </summary>
    const int GuideDotCount = 24;

    public static void Prefabs()
    {
        for (int i = 0; i < MapCount; i++)
        {
            // Three-digit index: 0 to 4 give Multi_map_000 to Multi_map_004 under
            // Prefab/Multi_map/.
            string name = string.Format("Multi_map_{0:000}", i);
            // The name is declared inside the loop, so each builder lambda captures its own name
            // rather than a shared one.
            EngineHost.Prefab("Prefab/Multi_map/" + name, () => Map(name));
        }
    }

    static GameObject Map(string name)
    {
        GameObject map = Kit.Obj(name);
        MultiSceneManager stage = map.AddComponent<MultiSceneManager>();
        stage.m_shooterL = Kit.Obj("ShooterL", map.transform).transform;
        // The shooters sit six units either side of the origin, the same offsets Character gives
        // the default anchors.
        stage.m_shooterL.position = new Vector3(-6f, 0f, 0f);
        stage.m_shooterR = Kit.Obj("ShooterR", map.transform).transform;
        stage.m_shooterR.position = new Vector3(6f, 0f, 0f);
        stage.windParticle = Kit.Obj("WindParticle", map.transform).AddComponent<ParticleSystem>();
        stage.noWindParticle = Kit.Obj("NoWindParticle", map.transform).AddComponent<ParticleSystem>();
        // Three animation names per map, built from the map name: Multi_map_002 gets
        // Multi_map_002_0 to Multi_map_002_2.
        stage.m_animationName = new[] { name + "_0", name + "_1", name + "_2" };
        map.AddComponent<Animator>();
        map.AddComponent<AnimatorCallback>();
        map.AddComponent<AudioSource>();
        return map;
    }

    public static void BuildMulti()
    {
        MultiManager manager = Kit.Obj("MultiManager").AddComponent<MultiManager>();
        Kit.Obj("Multiplay").AddComponent<Multiplay>();
        Button closePause;
        // Match builds the shared parts first and hands back the canvas and the pause popup's
        // close button.
        Transform canvas = Match(manager, out closePause);

        // Starts hidden here, unlike the discovery panel BuildNearby makes.
        GameObject discovery = Kit.UI("PanelDiscovery", canvas, false);
        manager.m_panelDiscovery = discovery;
        manager.m_inviteLoading = Kit.UI("InviteLoading", discovery.transform);
        manager.m_inviteButtons = Kit.UI("InviteButtons", discovery.transform);
        Kit.Button("BtnInvite", manager.m_inviteButtons.transform, manager.OnConnectInvite);
        Kit.Button("BtnInbox", manager.m_inviteButtons.transform, manager.OnShowInbox);

        manager.m_btnBluetooth = Kit.Button("BtnBluetooth", canvas, () => GameManager.Instance.MoveScene("NearbyScene")).gameObject;
        Kit.Button("BtnInviteFriends", canvas, manager.GoToNearBy);
        manager.m_multiSwitch = Animated(Kit.UI("MultiSwitch", canvas, false));

        manager.m_emoticonParent = Kit.UI("Emoticons", canvas).transform;
        for (int i = 0; i < EmoticonCount; i++)
        {
            // Copied each iteration because a for loop's variable is shared by all iterations;
            // without the copy every button's lambda would read its value after the loop and send
            // 4.
            int index = i;
            Kit.Button("BtnEmoticon" + i, manager.m_emoticonParent, () => manager.SendEmoticon(index));
        }

        manager.m_closePopPause = closePause;
        // Kit.CloseButton puts the button inside the popup when no parent is given, so the
        // button's parent is the pause popup.
        manager.m_popPause = closePause.transform.parent.gameObject;
    }

    public static void BuildNearby()
    {
        NearByManager manager = Kit.Obj("NearByManager").AddComponent<NearByManager>();
        Kit.Obj("NearByPlay").AddComponent<NearByPlay>();
        // Both link components sit on one object, and the manager keeps a reference to each.
        GameObject link = Kit.Obj("BluetoothNetworkHelper");
        manager.helper = link.AddComponent<BluetoothNetworkHelper>();
        manager.bluetoothNetworkHelper = link.AddComponent<AndroidBluetoothNetworkManagerHelper>();
        Button closePause;
        Transform canvas = Match(manager, out closePause);

        // NearByManager hides this panel once the link is up, the loading mark with it.
        GameObject discovery = Kit.UI("PanelDiscovery", canvas);
        discovery.AddComponent<NearByDiscoveryPanel>();
        manager.m_panelDiscovery = discovery;
        manager.m_btnHost = Kit.Button("BtnHost", discovery.transform, manager.OnStartServer).gameObject;
        manager.m_btnFind = Kit.Button("BtnFind", discovery.transform, manager.OnConnectServer).gameObject;
        manager.m_btnDisconnect = Kit.Button("BtnDisconnect", discovery.transform, manager.OnDisconnect).gameObject;
        // Of the three discovery buttons, only host and find show at first.
        manager.m_btnDisconnect.SetActive(false);
        manager.m_loading = Kit.UI("Loading", discovery.transform, false);
        Kit.Button("BtnMulti", discovery.transform, manager.OnGoToMulti);
    }

    /// <summary>
    /// What both match scenes hold: camera, the persistent character meshes, both characters, the top
    /// bar with wind and turn marks, the pause popup, the start and result panels and the shop. The
    /// manager is MultiManager or NearByManager: they name these fields and button methods alike.
    /// </summary>
    static Transform Match(MonoBehaviour managerBehaviour, out Button closePause)
    {
        // As dynamic, assignments such as m_camera resolve against whichever manager type was
        // passed; a member that type lacks throws at run time rather than failing to compile.
        dynamic manager = managerBehaviour;

        Camera camera = Kit.Obj("MainCamera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        // Three units above the shooters' plane and ten units in front of it.
        camera.transform.position = new Vector3(0f, 3f, -10f);
        manager.m_camera = camera;
        // Kit.Characters reuses an existing CharacterManager, so only the first match scene
        // visited creates one.
        Kit.Characters();

        Transform canvas = Kit.UI("Canvas").transform;
        // The characters start at x = -6 and x = 6, matching the map shooters' offsets.
        manager.m_leftCharacter = Character("Left", -6f, canvas);
        manager.m_rightCharacter = Character("Right", 6f, canvas);

        Transform top = Kit.UI("TopPanel", canvas).transform;
        MultiTopPanel topPanel = top.gameObject.AddComponent<MultiTopPanel>();
        topPanel.m_wind = new GameObject[3];
        for (int i = 0; i < topPanel.m_wind.Length; i++)
        {
            topPanel.m_wind[i] = Kit.UI("Wind" + (i + 1), top, false);
        }
        manager.m_myTurn = Kit.UI("MyTurn", top, false);
        manager.m_opTurn = Kit.UI("OpTurn", top, false);

        GameObject pause = Kit.Popup("PopPause", canvas);
        // The top bar button opens the pause popup; its own close button is returned for the
        // manager to hold.
        Kit.Button("BtnPause", top, () => pause.SetActive(true));
        // The lambda calls through the dynamic manager, so PauseToHome is bound on the real
        // manager type when clicked.
        Kit.Button("BtnPauseHome", pause.transform, () => manager.PauseToHome());
        closePause = Kit.CloseButton("BtnPauseClose", pause);

        // The panels receive the dynamic manager so their button and toggle lambdas can call into
        // it.
        manager.m_panelStart = StartPanel(canvas, manager).gameObject;
        manager.m_panelResult = ResultPanel(canvas, manager).gameObject;
        manager.m_popShop = Kit.Shop(canvas);
        return canvas;
    }

    // A character on its shooter anchor (the managers move the anchor to the map's), and its bar.
    static PlayerController Character(string side, float x, Transform canvas)
    {
        // The anchor is a root object, placed in world space.
        Transform anchor = Kit.Obj(side + "Shooter").transform;
        anchor.position = new Vector3(x, 0f, 0f);
        GameObject body = Kit.Obj(side + "Character", anchor);
        PlayerController character = body.AddComponent<PlayerController>();
        character.m_collider = body.AddComponent<BoxCollider>();

        MultiShotAnimation shot = body.AddComponent<MultiShotAnimation>();
        shot.shooter = character;
        shot.animation = body.AddComponent<Animation>();
        // Clips load from Resources under Multi/Animation/; Resources.Load gives null for a clip
        // that is not found.
        shot.GameStartClip = Clip("GameStart");
        shot.GameClearClip = new[] { Clip("GameClear") };
        shot.GameOverClip = Clip("GameOver");
        shot.ShotRightClip = Clip("ShotRight");
        shot.ShotLeftClip = Clip("ShotLeft");
        shot.ShotResetClip = Clip("ShotReset");
        shot.DamageClip = Clip("Damage");
        shot.ShotRightSmallClip = Clip("ShotRightSmall");
        shot.ShotLeftSmallClip = Clip("ShotLeftSmall");
        shot.ShotResetSmallClip = Clip("ShotResetSmall");
        shot.DamageSmallClip = Clip("DamageSmall");
        shot.DieClip = Clip("Die");
        character.m_shotAnimation = shot;

        character.m_body = Part(side + "Body", body.transform, 0f);
        character.m_bodyParts = new List<MeshFilter> { Kit.Obj(side + "BodyPart", character.m_body.transform).AddComponent<MeshFilter>() };
        // The head pivot uses the controller's own m_originHeadPosY, read just after AddComponent,
        // so that field's starting value sets the head height.
        character.m_head = Part(side + "Head", body.transform, character.m_originHeadPosY);
        character.m_stick = Part(side + "Stick", body.transform, 0.5f);
        // lookAtBall is the head's pivot, the parent Part creates, not the head mesh itself.
        shot.lookAtBall = character.m_head.transform.parent;

        GameObject ball = Kit.Obj(side + "Ball", body.transform);
        // One unit above the body and kinematic, so physics does not move the ball on its own.
        ball.transform.localPosition = new Vector3(0f, 1f, 0f);
        character.m_ball = ball.AddComponent<Rigidbody>();
        character.m_ball.isKinematic = true;
        ball.AddComponent<MeshRenderer>();
        ball.AddComponent<SphereCollider>();

        character.m_powerPar = Kit.Obj(side + "PowerPar", body.transform, false);
        character.m_emoticons = new GameObject[EmoticonCount];
        for (int i = 0; i < EmoticonCount; i++)
        {
            character.m_emoticons[i] = Kit.Obj(side + "Emoticon" + i, body.transform, false);
        }
        character.m_guideDots = new Transform[GuideDotCount];
        for (int i = 0; i < GuideDotCount; i++)
        {
            // Guide dots get no parent, so they stay in world space rather than moving with the
            // character.
            character.m_guideDots[i] = Kit.Obj(side + "GuideDot" + i, null, false).transform;
        }

        Transform bar = Kit.UI(side + "Bar", canvas).transform;
        character.m_imageHealth = Kit.Image(side + "Health", bar);
        character.m_imageHead = Kit.Image(side + "HeadImage", bar);
        character.m_imageFlag = Kit.Image(side + "Flag", bar);
        character.m_imageTimer = Kit.Image(side + "Timer", bar);
        // Three item slots, Item1 to Item3, under the character's bar.
        character.m_items = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            character.m_items[i] = Kit.UI(side + "Item" + (i + 1), bar, false);
        }
        return character;
    }

    // A mesh under its own pivot, as the character's head, body and stick are.
    static MeshFilter Part(string name, Transform parent, float y)
    {
        GameObject pivot = Kit.Obj(name + "Pivot", parent);
        pivot.transform.localPosition = new Vector3(0f, y, 0f);
        // The mesh filter goes on a child, so the pivot carries the height and the mesh sits at
        // the pivot's origin.
        return Kit.Obj(name, pivot.transform).AddComponent<MeshFilter>();
    }

    static AnimationClip Clip(string name)
    {
        return Resources.Load<AnimationClip>("Multi/Animation/" + name);
    }

    static AnimatorCallback Animated(GameObject go)
    {
        go.AddComponent<Animator>();
        // Adds an Animator and returns the AnimatorCallback added beside it.
        return go.AddComponent<AnimatorCallback>();
    }

    static MultiStartPanel StartPanel(Transform canvas, dynamic manager)
    {
        GameObject go = Kit.UI("PanelStart", canvas, false);
        go.AddComponent<AudioSource>();
        Animated(go);
        Transform t = go.transform;
        MultiStartPanel panel = go.AddComponent<MultiStartPanel>();
        panel.m_mySide = Side("My", t, false);
        panel.m_opSide = Side("Op", t, false);
        panel.m_timer = Kit.UI("Timer", t, false);
        panel.m_imageTimer = Kit.Image("TimerFill", panel.m_timer.transform);
        panel.m_textTimer = Kit.Text("TextTimer", panel.m_timer.transform);
        panel.m_textDescript = Kit.Text("TextStartDescript", t, "Finding opponent");

        panel.m_items = Kit.UI("Items", t, false);
        // Each toggle forwards its new state to the manager's matching OnSelectedItem method.
        panel.m_item1 = Kit.Toggle("Item1", panel.m_items.transform, isOn => manager.OnSelectedItem1(isOn));
        panel.m_item2 = Kit.Toggle("Item2", panel.m_items.transform, isOn => manager.OnSelectedItem2(isOn));
        panel.m_item3 = Kit.Toggle("Item3", panel.m_items.transform, isOn => manager.OnSelectedItem3(isOn));
        panel.m_ready = Kit.Button("BtnReady", t, () => manager.SendReady()).gameObject;
        panel.m_ready.SetActive(false);

        panel.m_reward = Kit.UI("Reward", t).transform;
        manager.m_textRewardCoin = Kit.Text("TextRewardCoin", panel.m_reward);

        panel.m_choiceMap = Kit.UI("ChoiceMap", t, false);
        panel.m_choicing = Kit.UI("Choicing", panel.m_choiceMap.transform);
        panel.m_choiced = Kit.UI("Choiced", panel.m_choiceMap.transform, false);
        Animated(panel.m_choiced);
        panel.m_mapThumb = Kit.Image("MapThumb", panel.m_choiced.transform);
        // One thumbnail per map index, loaded as Multi/MapThumb_000 to Multi/MapThumb_004.
        panel.m_mapThumbs = new Sprite[MapCount];
        for (int i = 0; i < MapCount; i++)
        {
            panel.m_mapThumbs[i] = Resources.Load<Sprite>(string.Format("Multi/MapThumb_{0:000}", i));
        }
        Kit.Button("BtnStartHome", t, () => manager.OnGoToMap());
        return panel;
    }

    static MultiResultPanel ResultPanel(Transform canvas, dynamic manager)
    {
        GameObject go = Kit.UI("PanelResult", canvas, false);
        Animated(go);
        Transform t = go.transform;
        MultiResultPanel panel = go.AddComponent<MultiResultPanel>();
        panel.m_mySide = Side("ResultMy", t, true);
        panel.m_opSide = Side("ResultOp", t, true);
        panel.m_win = Kit.UI("Win", t);
        panel.m_lose = Kit.UI("Lose", t);
        panel.m_textDescript = Kit.Text("TextResultDescript", t);
        // Both home buttons decline the rematch through SendRematchNO.
        panel.m_home = Kit.Button("BtnResultHome", t, () => manager.SendRematchNO()).gameObject;
        panel.m_rematch = Kit.Button("BtnRematch", t, () => manager.SendRematchYES()).gameObject;
        panel.m_find = Kit.Button("BtnResultFind", t, () => manager.FindPlayer()).gameObject;
        panel.m_leftHome = Kit.Button("BtnLeftHome", t, () => manager.SendRematchNO()).gameObject;
        panel.m_winMe = Kit.UI("WinMe", t);
        panel.m_textGoldWinMe = Kit.Text("TextGoldWinMe", panel.m_winMe.transform);
        panel.m_winYou = Kit.UI("WinYou", t);
        panel.m_textGoldWinYou = Kit.Text("TextGoldWinYou", panel.m_winYou.transform);
        return panel;
    }

    // One player's side of the start or result panel; names start with PREFIX.
    static MultiPlayer Side(string prefix, Transform parent, bool result)
    {
        Transform t = Kit.UI(prefix + "Side", parent).transform;
        // MultiPlayer is made with new rather than added to an object; it gathers references to
        // the objects made under this side.
        MultiPlayer side = new MultiPlayer();
        side.m_textId = Kit.Text(prefix + "Id", t);
        side.m_textGold = Kit.Text(prefix + "Gold", t);
        side.m_textWin = Kit.Text(prefix + "Win", t);
        side.m_textLose = Kit.Text(prefix + "Lose", t);
        side.m_imageHead = Kit.Image(prefix + "Head", t);
        side.m_imageFlag = Kit.Image(prefix + "Flag", t);
        side.m_gradePivot = Kit.UI(prefix + "Grade", t);
        // Result sides get the back, tear and win effects; start sides get the ready mark and
        // finding indicator instead.
        if (result)
        {
            side.m_back = Kit.Image(prefix + "Back", t);
            side.m_tear = Kit.UI(prefix + "Tear", t, false);
            side.m_parWin = Kit.UI(prefix + "ParWin", t, false);
            side.m_parTwinkle = Kit.UI(prefix + "ParTwinkle", t, false);
        }
        else
        {
            side.m_imageReady = Kit.UI(prefix + "Ready", t, false);
            side.m_finding = Kit.UI(prefix + "Finding", t);
        }
        return side;
    }
}
