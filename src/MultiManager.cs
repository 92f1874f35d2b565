/*
 * Runs a two-player, turn-based match over Google Play Games real-time multiplayer, from
 * connecting through the result screen and rematches. When a room connects, RoomConnected picks
 * random proposals and sends CONNECTED every second. Each CONNECTED received answers with an
 * OPPROFILE profile, and the first OPPROFILE accepted settles the map, wind and stage animation by
 * comparing random numbers, then builds the stage and both characters and starts a 30-second ready
 * countdown. Once both sides have sent READY, WaitReady starts the round and commits the gold
 * spent on entry and boosts. The public handlers named after message types (CONNECTED, PLAY,
 * READY, REMATCH, EMOTICON, OPPROFILE, GAMEOVER) apply the opponent's messages. The flags
 * m_isGoToMap, m_isGoToNearBy, m_isFindPlayer and m_isPause decide whether leaving a match reloads
 * MultiScene, loads Main or shows the nearby discovery panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// One component per scene, reached through Instance, holding all match state in its fields.
/// </summary>
public class MultiManager : MonoBehaviour
{
    public int m_testMap = -1;

    /// <summary>
    /// Which character the local player controls is read from isMyCharacter, and opponent data
    /// always goes to the character for which it is false.
    /// </summary>
    public PlayerController m_leftCharacter;
    public PlayerController m_rightCharacter;

    public Text m_textWaiting;
    public Text m_textYourTurn;

    /// <summary>
    /// Turn indicators, set by InitCharacter, moved to the local side by PlayOpponent and both
    /// hidden by ShowGameOver and ParticipantLeft.
    /// </summary>
    public GameObject m_myTurn;
    public GameObject m_opTurn;

    /// <summary>
    /// Instance of the map prefab loaded in OPPROFILE. It is replaced for each pairing and
    /// destroyed after the result animation, and its MultiSceneManager and AnimatorCallback supply
    /// wind display, shooter positions and stage animations.
    /// </summary>
    public GameObject m_loadStage;

    public GameObject m_panelResult;
    public GameObject m_panelStart;
    public GameObject m_panelDiscovery;
    MultiResultPanel m_multiResult;
    MultiStartPanel m_multiStart;

    public GameObject m_popPause;
    public Button m_closePopPause;

    public GameObject m_inviteLoading;
    public GameObject m_inviteButtons;

    public GameObject m_btnBluetooth;

    public Transform m_emoticonParent;

    /// <summary>
    /// Transition animation played before the room is left in OnGoToMap and GoToNearBy.
    /// </summary>
    public AnimatorCallback m_multiSwitch;

    /// <summary>
    /// Win and loss tallies shown on both panels; m_myData is seeded from saved data in Start,
    /// m_opData from the opponent's OPPROFILE.
    /// </summary>
    public PlayerData m_myData = new PlayerData();
    public PlayerData m_opData = new PlayerData();

    /// <summary>
    /// Map count: proposals come from Random.Range(0, m_maxMapIndex), so the default 5 gives maps 0
    /// to 4. It is also sent in CONNECTED so each side knows which maps the other can load.
    /// </summary>
    public int m_maxMapIndex = 5;
    /// <summary>
    /// Gold paid for a win: 200 plus 100 for each boost bought, so two boosts make +400. It returns
    /// to 200 after each result and on each new pairing.
    /// </summary>
    int m_rewardCoin = 200;
    public Text m_textRewardCoin;

    public PopShop m_popShop;

    /// <summary>
    /// Rematch and ready flags for each side; WaitRematch and WaitReady act only when both of a
    /// pair are set, then clear both.
    /// </summary>
    public bool m_isOpRematch = false;
    public bool m_isMyRematch = false;
    public bool m_isMyReady = false;
    public bool m_isOpReady = false;
    bool m_isMyConnected = false;
    bool m_isOpConnected = false;
    /// <summary>
    /// Set once an opponent profile has been handled; it ends the CONNECTED loop and makes
    /// OPPROFILE ignore repeats, and WaitReady clears it when the round starts so the next profile
    /// exchange (rematch) is accepted.
    /// </summary>
    bool m_isGetOpponentData = false;

    /// <summary>
    /// Pending spend kept as a negative number: each boost subtracts 50 and READY subtracts 100,
    /// the gold shown is s_goldCount plus this value, and WaitReady adds it to the real gold only
    /// once the round actually starts.
    /// </summary>
    public int m_usedCoin = 0;

    public Camera m_camera;

    MultiListener m_listener;

    static MultiManager _instance;

    /// <summary>
    /// Looked up lazily with FindObjectOfType on first use, and again if the cached object has been
    /// destroyed with a scene.
    /// </summary>
    public static MultiManager Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(MultiManager)) as MultiManager;
            }
            return _instance;
        }
    }

    public void Log(string text)
    {
    }

    /// <summary>
    /// The listener is created before Start, which passes it straight to the Multiplay calls in
    /// OnConnectMultiplay.
    /// </summary>
    void Awake()
    {
        m_listener = new MultiListener();
    }

    // Use this for initialization
    void Start()
    {
        m_btnBluetooth.SetActive(true);

        // Saved data must be loaded before the tallies and rank below are copied from it.
        Static.LoadUserData();
        MultiStatic.LoadUserData();

        m_myData.Init();
        m_opData.Init();

        m_myData.m_win = MultiStatic.s_winCount;
        m_myData.m_lose = MultiStatic.s_loseCount;
        m_myData.m_pvpRank = Static.s_myPvpRank;
        m_myData.m_pvpPercent = Static.s_myPvpPercent;

        if (m_panelStart)
        {
            m_multiStart = m_panelStart.GetComponent<MultiStartPanel>();
        }

        if (m_panelResult)
        {
            m_multiResult = m_panelResult.GetComponent<MultiResultPanel>();
        }

        m_panelStart.SetActive(true);
        m_panelStart.GetComponent<AudioSource>().Play();

        // The local name shown before a match is the Play Games display name; once paired,
        // SendProfile switches it to the participant's display name.
        m_multiStart.m_mySide.SetTextId(PlayGamesPlatform.Instance.GetUserDisplayName());
        m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
        m_multiStart.m_mySide.SetTextGold(Static.s_goldCount);
        m_multiStart.m_mySide.SetImageHead(Static.s_headIndex);
        string flag = DGNative.Instance.UserLocaleCountryCode;
        m_multiStart.m_mySide.SetImageFlag(flag);
        m_multiStart.m_mySide.SetImageGrade(m_myData.m_pvpRank, m_myData.m_pvpPercent);
        m_multiStart.m_mySide.SetTextWin(m_myData.m_win);
        m_multiStart.m_mySide.SetTextLose(m_myData.m_lose);

        if (GoogleAnalyticsV4.getInstance() != null)
        {
            GoogleAnalyticsV4.getInstance().LogScreen("Multi Scene");
            GoogleAnalyticsV4.getInstance().DispatchHits();
        }

        // Matchmaking starts as soon as the scene opens, without waiting for input.
        OnConnectMultiplay();
    }

    /// <summary>
    /// m_isGoToMap marks a pending exit to Main, and m_isGoToNearBy marks that play has switched to
    /// the nearby discovery mode.
    /// </summary>
    bool m_isGoToMap = false;
    bool m_isGoToNearBy = false;
    bool m_isShownGoogleUI = false;

    /// <summary>
    /// Leaves the match toward the main menu, only once per scene. From the discovery panel it
    /// reloads MultiScene when paused and otherwise just leaves the room. Otherwise it plays the
    /// transition: when paused, the animation callback loads Main itself, and when not paused the
    /// room is left and OnLeftRoom reads m_isGoToMap to load Main.
    /// </summary>
    public void OnGoToMap()
    {
        if (m_isGoToMap)
        {
            return;
        }
        m_isGoToMap = true;

        if (m_panelDiscovery.activeSelf)
        {
            if (m_isPause)
            {
                SceneManager.LoadScene("MultiScene");
            }
            else
            {
                Multiplay.Instance.OnLeaveRoom();
            }
            return;
        }

        m_multiSwitch.gameObject.SetActive(true);
        m_multiSwitch.Play("Multi_UiResult", delegate ()
        {
            if (m_isPause)
            {
                SceneManager.LoadScene("Main");
            }

            return;
        });
        if (!m_isPause)
        {
            Multiplay.Instance.OnLeaveRoom();
        }
    }

    /// <summary>
    /// Switches to nearby mode, once. The CONNECTED loop was started by name and so can be stopped
    /// by name here. The reset flags make OnLeftRoom take its final branch and show the discovery
    /// panel instead of changing scene.
    /// </summary>
    public void GoToNearBy()
    {
        if (m_isGoToNearBy)
        {
            return;
        }
        m_isGoToNearBy = true;

        m_multiSwitch.gameObject.SetActive(true);

        m_isGetOpponentData = false;
        StopCoroutine("StartSendConnected");
        m_isGoToMap = false;
        m_isFindPlayer = false;

        m_multiSwitch.Play("Multi_UiResult", delegate()
        {
            Multiplay.Instance.OnLeaveRoom();
            return;
        });
    }

    bool m_isInvite = false;
    bool m_isInbox = false;

    List<Participant> m_participants;
    Participant m_myself;

    /// <summary>
    /// Picks the next screen after the room ends. In nearby mode: a pending exit reloads
    /// MultiScene, a pending search shows discovery with the opponent marked lost, and otherwise
    /// discovery is opened with invite buttons ready. Outside nearby mode: a pending exit loads
    /// Main and a pending search reloads MultiScene.
    /// </summary>
    public void OnLeftRoom()
    {
        if (m_isGoToNearBy)
        {
            m_multiSwitch.gameObject.SetActive(false);

            if (m_isGoToMap)
            {
                m_isGoToMap = false;
                SceneManager.LoadScene("MultiScene");
            }
            else if (m_isFindPlayer)
            {
                m_isFindPlayer = false;
                m_panelDiscovery.SetActive(true);
                m_inviteLoading.SetActive(false);
                m_inviteButtons.SetActive(true);

                m_panelResult.SetActive(false);
                m_panelStart.SetActive(true);
                m_multiStart.OnLostOpponent();

                // Closing the pause popup through its button's onClick runs the same handlers as a
                // tap.
                if (m_popPause.activeSelf)
                {
                    m_closePopPause.onClick.Invoke();
                }
            }
            else
            {
                if (!m_panelDiscovery.activeSelf)
                {
                    m_btnBluetooth.SetActive(false);

                    m_panelDiscovery.SetActive(true);
                    m_inviteLoading.SetActive(false);
                    m_inviteButtons.SetActive(true);

                    m_panelResult.SetActive(false);
                    m_panelStart.SetActive(true);
                    m_multiStart.OnLostOpponent();
                }

                // This also runs when discovery was already open, so the invite buttons come back
                // after an invite attempt ends.
                if (m_panelDiscovery.activeSelf)
                {
                    m_inviteLoading.SetActive(false);
                    m_inviteButtons.SetActive(true);
                }
            }
        }
        else
        {
            if (m_isGoToMap)
            {
                SceneManager.LoadScene("Main");
            }

            if (m_isFindPlayer)
            {
                SceneManager.LoadScene("MultiScene");
            }
        }
    }

    /// <summary>
    /// Shows the result once per match, so a GAMEOVER message, a leaving opponent or an app pause
    /// cannot score it twice. The stage is destroyed only after the result animation finishes.
    /// </summary>
    public void ShowGameOver(bool isWin)
    {
        if (m_panelResult.activeSelf)
        {
            return;
        }

        m_panelResult.SetActive(true);

        m_multiResult.GetComponent<AnimatorCallback>().Play("Multi_UiResult", delegate ()
        {
            Destroy(m_loadStage);
            return;
        });
        m_multiResult.OnGameOver();
        m_multiResult.m_mySide.SetTextGold(Static.s_goldCount);
        m_multiResult.m_mySide.SetTextId(m_myData.m_id);
        m_multiResult.m_mySide.SetImageHead(m_myData.m_headIndex);
        m_multiResult.m_mySide.SetImageFlag(m_myData.m_flag);
        m_multiResult.m_mySide.SetImageGrade(m_myData.m_pvpRank, m_myData.m_pvpPercent);
        m_multiResult.m_opSide.SetTextId(m_opData.m_id);
        m_multiResult.m_opSide.SetImageHead(m_opData.m_headIndex);
        m_multiResult.m_opSide.SetImageFlag(m_opData.m_flag);
        m_multiResult.m_opSide.SetImageGrade(m_opData.m_pvpRank, m_opData.m_pvpPercent);

        // A win pays m_rewardCoin into gold and saves it at once. The gold text is punched and
        // refreshed 2.5 seconds later so the change is seen after the panel has animated in.
        if (isWin)
        {
            m_multiResult.m_win.SetActive(true);
            m_multiResult.m_lose.SetActive(false);

            m_multiResult.m_mySide.ShowImageTear(false);
            m_multiResult.m_opSide.ShowImageTear(true);

            m_multiResult.m_winMe.SetActive(true);
            m_multiResult.m_winYou.SetActive(false);

            m_myData.m_win++;
            m_opData.m_lose++;

            Static.s_goldCount += m_rewardCoin;
            Static.SaveUserData();

            m_multiResult.m_textGoldWinMe.text = string.Format("+{0}", m_rewardCoin);

            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(2.5f);
            seq.AppendCallback(delegate ()
            {
                m_multiResult.m_mySide.m_textGold.transform.DOPunchScale(new Vector3(0.1f, 0.1f), 0.5f, 10, 1f);
                m_multiResult.m_mySide.SetTextGold(Static.s_goldCount);
            });
        }
        else
        {
            m_multiResult.m_win.SetActive(false);
            m_multiResult.m_lose.SetActive(true);

            m_multiResult.m_mySide.ShowImageTear(true);
            m_multiResult.m_opSide.ShowImageTear(false);

            m_multiResult.m_winMe.SetActive(false);
            m_multiResult.m_winYou.SetActive(true);

            // On a loss the opponent's prize is rebuilt from the boost count in their READY: 200
            // plus 100 per boost, so 3 boosts show +500. Local gold does not change here, since
            // the entry and boost cost was already committed when the round started.
            m_multiResult.m_textGoldWinYou.text = string.Format("+{0}", 200 + m_opSelectItemCount * 100);

            m_myData.m_lose++;
            m_opData.m_win++;
        }

        // The reward goes back to the base so the next round's boosts are counted from 200.
        m_rewardCoin = 200;
        m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);

        MultiStatic.s_winCount = m_myData.m_win;
        MultiStatic.s_loseCount = m_myData.m_lose;

        // The score is reported to the server only when signed in, but the tallies are saved
        // locally in every case.
        if (Social.localUser.authenticated)
        {
            WebManager.Instance.ReportPvpScore(Social.localUser.id, Social.localUser.userName, m_myData.m_flag, m_myData.m_win, m_myData.m_lose);
        }
        MultiStatic.SaveUserData();

        m_multiResult.m_mySide.SetTextWin(m_myData.m_win);
        m_multiResult.m_mySide.SetTextLose(m_myData.m_lose);
        m_multiResult.m_opSide.SetTextWin(m_opData.m_win);
        m_multiResult.m_opSide.SetTextLose(m_opData.m_lose);

        m_opTurn.SetActive(false);
        m_myTurn.SetActive(false);

        m_leftCharacter.SetGameOver();
        m_rightCharacter.SetGameOver();

        // Leaves the flag in the same state it holds during the opponent's turn (see InitCharacter
        // and PlayOpponent).
        MultiStatic.s_isWaitingMessage = true;
    }

    /// <summary>
    /// Wind is the x component of global gravity, so it pushes every body that uses gravity
    /// sideways; y and z are kept. For example, windValue -2 gives gravity (-2, g.y, g.z). The
    /// stage gets the same value for its own display.
    /// </summary>
    public void SetWind(float windValue)
    {
        // Sets Vector3 to whatever gravity you specify
        Vector3 v = Physics.gravity;

        v.x = windValue;
        Physics.gravity = v;

        if (m_loadStage != null)
        {
            m_loadStage.GetComponent<MultiSceneManager>().SetWind(windValue);
        }
    }

    /// <summary>
    /// Same as SetWind(0): gravity loses its sideways part and the stage shows no wind.
    /// </summary>
    public void WindZero()
    {
        Vector3 v = Physics.gravity;
        v.x = 0;
        Physics.gravity = v;
        if (m_loadStage != null)
        {
            m_loadStage.GetComponent<MultiSceneManager>().SetWind(0);
        }
    }

    public void SetLookAtBall(Transform ball)
    {
        m_leftCharacter.SetLookAtBall(ball);
        m_rightCharacter.SetLookAtBall(ball);
    }

    /// <summary>
    /// Only characters with health above zero start tracking the new ball.
    /// </summary>
    public void InitLookAtBall(Transform ball)
    {
        if (m_leftCharacter.health > 0f)
        {
            m_leftCharacter.InitLookAtBall(ball);
        }
        if (m_rightCharacter.health > 0f)
        {
            m_rightCharacter.InitLookAtBall(ball);
        }
    }

    /// <summary>
    /// Clearing m_isPause makes FindPlayer and OnGoToMap leave a room instead of reloading the
    /// scene.
    /// </summary>
    public void OnConnectInvite()
    {
        m_isInvite = true;
        m_isPause = false;

        Multiplay.Instance.OnCreateInviteGame(1, 1, 0, m_listener);
    }

    public void OnShowInbox()
    {
        m_isInbox = true;
        m_isPause = false;

        Multiplay.Instance.OnAcceptFromInbox(m_listener);
    }

    /// <summary>
    /// Both paths set Play Games up with saved games and OnInvitationReceived as the invitation
    /// handler. When already signed in, a random match starts at once. Otherwise the platform is
    /// activated and sign-in is requested, and the random match starts only from the success
    /// callback of Social.localUser.Authenticate; the PlayGamesPlatform.Authenticate callback only
    /// logs.
    /// </summary>
    public void OnConnectMultiplay()
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                                .EnableSavedGames()
                                .WithInvitationDelegate(OnInvitationReceived)
                                .Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
            Multiplay.Instance.OnCreateRandomGame(1, 1, 0, m_listener);
        }
        else
        {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                                .EnableSavedGames()
                                .WithInvitationDelegate(OnInvitationReceived)
                                .Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
            PlayGamesPlatform.Instance.Authenticate((success) =>
            {
                if (success)
                {
                    Debug.Log("Success");
                }
                else
                {
                    Debug.Log("Failed");
                }
                return;
            });
            Social.localUser.Authenticate((success) =>
            {
                if (success)
                {
                    Multiplay.Instance.OnCreateRandomGame(1, 1, 0, m_listener);
                    Debug.Log("Authenticated, checking achievements");
                }
                else
                {
                    Debug.Log("Failed to authenticate");
                }

                return;
            });
        }
    }

    /// <summary>
    /// Registered as the invitation delegate and passed on through Instance, so the call lands on
    /// the manager of the current scene.
    /// </summary>
    public void OnInvitationReceived(Invitation invitation, bool shouldAutoAccept)
    {
        MultiManager.Instance.InvitationReceived(invitation, shouldAutoAccept);
    }

    /// <summary>
    /// An auto-accepted invitation joins that room with the same listener. Any other invitation
    /// makes FindPlayer drop the current room or scene so matchmaking starts over.
    /// </summary>
    public void InvitationReceived(Invitation invitation, bool shouldAutoAccept)
    {
        if (shouldAutoAccept)
        {
            PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitation.InvitationId, m_listener);
        }
        else
        {
            FindPlayer();
        }
    }

    /// <summary>
    /// Builds and sends the OPPROFILE message: the display name as Value, and an OtherValue object
    /// with the tie-break number, the optional stage proposals, the tallies, appearance, stick
    /// level and the lowercased country code. It needs m_myself, which RoomConnected sets.
    /// </summary>
    private void SendProfile()
    {
        string flag = DGNative.Instance.UserLocaleCountryCode.ToLower();

        JSONObject protocol = new JSONObject(JSONObject.Type.OBJECT);
        protocol.AddField("MessageType", "OPPROFILE");
        protocol.AddField("Value", m_myself.DisplayName);

        JSONObject other = new JSONObject(JSONObject.Type.OBJECT);
        other.AddField("myNum", m_myNum);

        // Proposals are sent only when the opponent reported at least as many maps as this side
        // has, so any map index picked here exists for them as well. OPPROFILE relies on this to
        // agree on a map.
        if (m_maxMapIndex <= m_opMapCount)
        {
            other.AddField("mapNum", m_sendMapNum);
            other.AddField("windValue", m_sendWindValue);
            other.AddField("animIndex", m_sendAnimIndex);
            other.AddField("animReverse", m_sendAnimReverse);
        }

        other.AddField("winCount", m_myData.m_win);
        other.AddField("loseCount", m_myData.m_lose);
        other.AddField("pvpRank", m_myData.m_pvpRank);
        other.AddField("pvpPercent", m_myData.m_pvpPercent);

        other.AddField("bodyIndex", Static.s_bodyIndex);
        other.AddField("headIndex", Static.s_headIndex);
        other.AddField("stickIndex", Static.s_stickIndex);
        // The stick level is the owned item's level, or 1 when the stick is not in the item list;
        // OPPROFILE uses the same default.
        int index = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
        int level = 1;
        if (index >= 0)
        {
            level = Static.s_itemStick[index].m_level;
        }
        other.AddField("stickLevel", level);

        other.AddField("bodyPosy", Static.s_curCharacterPosY);
        other.AddField("countryCode", flag);

        protocol.AddField("OtherValue", other);

        // The local identity for the result panel is stored here, before any result can be shown.
        m_myData.m_id = m_myself.DisplayName;
        m_myData.m_flag = flag;
        m_myData.m_headIndex = Static.s_headIndex;

        Multiplay.Instance.OnSendMessageToAll(true, System.Text.Encoding.UTF8.GetBytes(protocol.Print(false)));

        ShowStartPanel();
    }

    /// <summary>
    /// Set when the app went to the background in a way that abandons the match; FindPlayer and
    /// OnGoToMap then reload the scene instead of leaving a room.
    /// </summary>
    bool m_isPause = false;

    /// <summary>
    /// Unity calls this with true when the app goes to the background. Nothing happens while
    /// heading to Main. In nearby mode, the state decides: discovery swaps between loading and
    /// buttons, the result panel marks the opponent gone, the start panel returns to discovery, and
    /// a match in progress is scored as a loss.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (m_isGoToMap)
        {
            return;
        }

        if (pauseStatus)
        {
            if (m_isGoToNearBy)
            {
                if (m_panelDiscovery.activeSelf)
                {
                    if (!m_isPause)
                    {
                        // On discovery, a pause while the buttons show switches to the loading
                        // view and leaves m_isPause alone; a pause in any other state restores the
                        // buttons and sets m_isPause.
                        if (!m_inviteLoading.activeSelf && m_inviteButtons.activeSelf)
                        {
                            m_inviteLoading.SetActive(true);
                            m_inviteButtons.SetActive(false);
                        }
                        else
                        {
                            m_inviteLoading.SetActive(false);
                            m_inviteButtons.SetActive(true);

                            m_isPause = true;
                        }
                    }
                }
                else if (m_multiResult != null && m_panelResult.activeSelf)
                {
                    m_isPause = true;

                    m_multiResult.OnLeftOpponent();
                }
                else if (m_multiStart != null && m_panelStart.activeSelf)
                {
                    m_isPause = false;

                    SetPanelDiscovery();

                    if (m_popPause.activeSelf)
                    {
                        m_closePopPause.onClick.Invoke();
                    }
                }
                else
                {
                    m_isPause = true;

                    ShowGameOver(false);
                    m_multiResult.OnLeftOpponent();
                }
            }
            else
            {
                // Outside nearby mode every pause marks the match abandoned. On the start panel
                // FindPlayer then reloads MultiScene, and during play the match counts as a loss.
                m_isPause = true;

                if (m_multiStart != null && m_panelStart.activeSelf)
                {
                    FindPlayer();
                }
                else if (m_multiResult != null && m_panelResult.activeSelf)
                {
                    m_multiResult.OnLeftOpponent();
                }
                else
                {
                    ShowGameOver(false);
                    m_multiResult.OnLeftOpponent();
                }
            }
        }
    }

    /// <summary>
    /// Returns to the nearby discovery panel. Clearing m_isFindPlayer lets a later FindPlayer run
    /// again.
    /// </summary>
    void SetPanelDiscovery()
    {
        m_isFindPlayer = false;

        m_panelDiscovery.SetActive(true);
        m_inviteLoading.SetActive(false);
        m_inviteButtons.SetActive(true);

        m_panelResult.SetActive(false);
        m_panelStart.SetActive(true);
        m_multiStart.OnLostOpponent();
    }

    /// <summary>
    /// Handles an opponent leaving: on the result panel it is only shown; on the start panel a new
    /// opponent is sought; during play the local player is given the win. Turn indicators are
    /// hidden afterwards in every case.
    /// </summary>
    public void ParticipantLeft()
    {
        if (m_isGoToNearBy)
        {
            if (m_multiResult != null && m_panelResult.activeSelf)
            {
                m_multiResult.OnLeftOpponent();
            }
            else if ((m_multiStart != null && m_panelStart.activeSelf))
            {
                FindPlayer();
            }
            else
            {
                ShowGameOver(true);

                m_multiResult.OnLeftOpponent();
            }
        }
        else
        {
            if (m_multiResult != null && m_panelResult.activeSelf)
            {
                m_multiResult.OnLeftOpponent();
            }
            else if ((m_multiStart != null && m_panelStart.activeSelf))
            {
                FindPlayer();
            }
            else
            {
                ShowGameOver(true);

                m_multiResult.OnLeftOpponent();
            }
        }

        MultiStatic.s_isWaitingMessage = true;

        m_myTurn.SetActive(false);
        m_opTurn.SetActive(false);
    }

    /// <summary>
    /// Quitting from the pause menu counts as a loss, which is saved and, when signed in, reported
    /// before searching again. It is skipped while a search is already pending, so the loss cannot
    /// be counted twice.
    /// </summary>
    public void PauseToHome()
    {
        if (m_isFindPlayer)
        {
            return;
        }

        m_myData.m_lose++;

        MultiStatic.s_winCount = m_myData.m_win;
        MultiStatic.s_loseCount = m_myData.m_lose;
        if (Social.localUser.authenticated)
        {
            WebManager.Instance.ReportPvpScore(Social.localUser.id, Social.localUser.userName, m_myData.m_flag, m_myData.m_win, m_myData.m_lose);
        }
        MultiStatic.SaveUserData();

        FindPlayer();
    }

    /// <summary>
    /// Tie-break number from 0 to 999999; when the two sides compare, the larger one moves first
    /// and the smaller one adopts the other's stage proposals.
    /// </summary>
    int m_myNum = 0;
    int m_mapNum = 0;
    /// <summary>
    /// This side's own proposals for map, stage animation, direction and wind, sent in OPPROFILE
    /// and used whenever the opponent's are not taken.
    /// </summary>
    int m_sendMapNum = 0;
    int m_sendAnimIndex;
    bool m_sendAnimReverse;
    int m_sendWindValue;
    bool m_isRoomConnected = false;
    /// <summary>
    /// The opponent's map count from CONNECTED; 0 means no CONNECTED has arrived yet, and OPPROFILE
    /// is ignored until then.
    /// </summary>
    int m_opMapCount = 0;
    /// <summary>
    /// Counts CONNECTED messages since the last RoomConnected, so a handshake that keeps repeating
    /// ends in a new search.
    /// </summary>
    int m_connectedCount = 0;
    /// <summary>
    /// Number of boosts the opponent picked, rebuilt by READY and used for the prize shown when
    /// they win.
    /// </summary>
    int m_opSelectItemCount = 0;

    /// <summary>
    /// On success it reads the participants and leaves again if no local participant is found. It
    /// then draws fresh proposals, resets the per-pairing state and starts the CONNECTED loop. A
    /// failed connection goes through OnLeftRoom like a closed room.
    /// </summary>
    public void RoomConnected(bool success)
    {
        if (success)
        {
            if (m_panelDiscovery.activeSelf)
            {
                m_panelDiscovery.SetActive(false);
            }

            m_participants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
            m_myself = PlayGamesPlatform.Instance.RealTime.GetSelf();
            if (m_myself == null)
            {
                PlayGamesPlatform.Instance.RealTime.LeaveRoom();
                return;
            }
            m_isRoomConnected = true;

            m_myNum = UnityEngine.Random.Range(0, 1000000);

            // Wind is drawn as 1 to 3 and the sign is flipped half the time, so it is always one
            // of -3, -2, -1, 1, 2, 3 and never 0.
            m_sendMapNum = UnityEngine.Random.Range(0, m_maxMapIndex);

            m_sendAnimIndex = UnityEngine.Random.Range(0, 3);
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                m_sendAnimReverse = true;
            }
            else
            {
                m_sendAnimReverse = false;
            }

            m_sendWindValue = UnityEngine.Random.Range(1, 4);
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                m_sendWindValue *= -1;
            }

            m_isMyConnected = true;
            m_isGetOpponentData = false;
            // A new pairing starts afresh, also in nearby mode where no scene reload clears it: no
            // CONNECTED counted, no ready flag, no pending spend and the base reward.
            m_connectedCount = 0;
            m_isMyReady = false;
            m_isOpReady = false;
            m_usedCoin = 0;
            m_rewardCoin = 200;
            m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
            // Started by name so that GoToNearBy can stop it by name with StopCoroutine.
            StartCoroutine("StartSendConnected", m_maxMapIndex);
        }
        else
        {
            OnLeftRoom();
        }
    }

    int m_stageAnimIndex = 0;
    bool m_animReverse = false;

    /// <summary>
    /// Valid stage animation indices are 0 to 2, matching Random.Range(0, 3) and the bounds that
    /// SetMapAnimation steps within.
    /// </summary>
    private static bool IsStageAnimIndex(int index)
    {
        return index >= 0 && index < 3;
    }

    /// <summary>
    /// Sends CONNECTED once a second until an opponent profile is accepted and m_isGetOpponentData
    /// is set. mapCount is this side's m_maxMapIndex.
    /// </summary>
    public IEnumerator StartSendConnected(int mapCount)
    {
        while (!m_isGetOpponentData)
        {
            SendConnect(mapCount);
            yield return new WaitForSeconds(1);
        }
        yield return 0;
    }

    public void SendConnect(int mapCount)
    {
        if (Multiplay.Instance != null)
        {
            JSONObject protocol = new JSONObject(JSONObject.Type.OBJECT);
            protocol.AddField("MessageType", "CONNECTED");
            protocol.AddField("Value", mapCount.ToString());

            Multiplay.Instance.OnSendMessageToAll(true, System.Text.Encoding.UTF8.GetBytes(protocol.Print(false)));
        }
    }

    /// <summary>
    /// Each CONNECTED stores the opponent's map count and is answered with a profile through
    /// WaitConnect, so both sides keep answering until each has accepted one. The sixth CONNECTED
    /// since RoomConnected starts a new search, and the profile is still sent after that.
    /// </summary>
    public void CONNECTED(string value)
    {
        m_opMapCount = int.Parse(value);
        m_connectedCount++;

        if (m_connectedCount > 5)
        {
            FindPlayer();
        }

        WaitConnect();
    }

    /// <summary>
    /// Replays the opponent's shot: x, y and z are sent as strings and parsed into the target. An
    /// optional w only stores the wind for later with SetWindValue, since Physics.gravity changes
    /// only through SetWind. h sets the fill of whichever character is not local.
    /// </summary>
    public void PLAY(JSONObject playData)
    {
        Vector3 pos = new Vector3(float.Parse(playData["x"].str), float.Parse(playData["y"].str), float.Parse(playData["z"].str));

        PlayOpponent(pos);

        if (playData["w"] != null && !playData["w"].IsNull)
        {
            SetWindValue((int)playData["w"].n);
        }
        if (!m_leftCharacter.isMyCharacter)
        {
            m_leftCharacter.SetFillAmount(float.Parse(playData["h"].str));
        }
        else if (!m_rightCharacter.isMyCharacter)
        {
            m_rightCharacter.SetFillAmount(float.Parse(playData["h"].str));
        }
    }

    /// <summary>
    /// A GAMEOVER from the opponent means the local player won.
    /// </summary>
    public void GAMEOVER()
    {
        ShowGameOver(true);
    }

    /// <summary>
    /// YES records the opponent's consent, and WaitRematch starts the profile exchange if the local
    /// side has already agreed. Any other value is shown as the opponent leaving.
    /// </summary>
    public void REMATCH(string value)
    {
        if (value == "YES")
        {
            m_isOpRematch = true;

            if (m_multiResult != null && m_panelResult.activeSelf)
            {
                m_multiResult.OnOpponentRematch();
            }
            WaitRematch();
        }
        else
        {
            if (m_multiResult != null && m_panelResult.activeSelf)
            {
                m_multiResult.OnLeftOpponent();
            }
        }
    }

    public void OPDAMAGED(string value)
    {
        int health = int.Parse(value);
    }

    public void READY(JSONObject other, string value)
    {
        if (value == "YES")
        {
            // The opponent's boost count is rebuilt from this message. It drives the reward shown
            // if they win (ShowGameOver). Fields that are missing or null count as not picked.
            m_opSelectItemCount = 0;
            // The flag is checked by WaitReady at the end, which starts the round if the local
            // side is ready too.
            m_isOpReady = true;

            m_multiStart.m_opSide.ShowImageReady(true);

            bool select1 = false;
            if (!other["selectItem1"].IsNull)
            {
                select1 = other["selectItem1"].b;
            }
            if (select1)
            {
                m_opSelectItemCount++;
            }
            // Picked boosts are applied to the opponent's character, which is whichever one is not
            // local.
            if (!m_leftCharacter.isMyCharacter)
            {
                m_leftCharacter.SetItem1(select1);
            }
            else
            {
                m_rightCharacter.SetItem1(select1);
            }

            bool select2 = false;
            if (!other["selectItem2"].IsNull)
            {
                select2 = other["selectItem2"].b;
            }
            if (select2)
            {
                m_opSelectItemCount++;
            }
            if (!m_leftCharacter.isMyCharacter)
            {
                m_leftCharacter.SetItem2(select2);
                m_leftCharacter.SetPowerPar(select2);
            }
            else
            {
                m_rightCharacter.SetItem2(select2);
                m_rightCharacter.SetPowerPar(select2);
            }

            bool select3 = false;
            if (!other["selectItem3"].IsNull)
            {
                select3 = other["selectItem3"].b;
            }
            if (select3)
            {
                m_opSelectItemCount++;
            }
            if (!m_leftCharacter.isMyCharacter)
            {
                m_leftCharacter.SetItem3(select3);
            }
            else
            {
                m_rightCharacter.SetItem3(select3);
            }

            WaitReady();
        }
    }

    /// <summary>
    /// Only children carrying a Button are switched; other children are skipped.
    /// </summary>
    public void SetEnableEmoticon(bool isEnable)
    {
        for (int i = 0; i < m_emoticonParent.childCount; i++)
        {
            if (m_emoticonParent.GetChild(i).GetComponent<Button>() != null)
            {
                m_emoticonParent.GetChild(i).GetComponent<Button>().interactable = isEnable;
            }
        }
    }

    /// <summary>
    /// Shows the emoticon on the local character, then disables the buttons for 2 seconds so they
    /// can't be spammed, and sends the index.
    /// </summary>
    public void SendEmoticon(int index)
    {
        if (m_leftCharacter.isMyCharacter)
        {
            m_leftCharacter.SetEmoticon(index);
        }
        else
        {
            m_rightCharacter.SetEmoticon(index);
        }
        SetEnableEmoticon(false);

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(2.0f);
        seq.AppendCallback(delegate ()
        {
            SetEnableEmoticon(true);

            return;
        });

        Multiplay.Instance.OnSendEmoticonMessageAll(index);
    }

    /// <summary>
    /// A value that does not parse as a number is dropped by the empty catch.
    /// </summary>
    public void EMOTICON(string value)
    {
        try
        {
            int emoticon = int.Parse(value);

            if (!m_leftCharacter.isMyCharacter)
            {
                m_leftCharacter.SetEmoticon(emoticon);
            }
            else
            {
                m_rightCharacter.SetEmoticon(emoticon);
            }
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Accepts the first valid opponent profile of a pairing. It agrees on a map, wind and stage
    /// animation, builds the stage and both characters, and opens or reopens the start panel with a
    /// 30-second ready timer. It returns early before any CONNECTED, after a profile was already
    /// taken, and on equal tie-break numbers.
    /// </summary>
    public void OPPROFILE(JSONObject other, string value)
    {
        if (m_opMapCount == 0)
        {
            return;
        }

        // A profile without OtherValue ends the handshake and starts a new search.
        if (other == null)
        {
            m_isGetOpponentData = true;
            FindPlayer();
            return;
        }

        if (m_isGetOpponentData)
        {
            return;
        }

        // Equal numbers cannot break the tie, so a new one is drawn and the next profile, which
        // keeps arriving while the other side's loop runs, decides.
        int opMyNum = (int)other["myNum"].n;
        if (m_myNum == opMyNum)
        {
            m_myNum = UnityEngine.Random.Range(0, 1000000);
            return;
        }

        // With equal map counts both sides sent proposals, and the side with the smaller number
        // adopts the opponent's while the larger keeps its own. For example, numbers 120 and 500:
        // the side with 120 takes the other's map, and the side with 500 keeps its own, so both
        // load the same map.
        if (m_maxMapIndex == m_opMapCount)
        {
            if ((other["mapNum"] != null)
                && (!other["mapNum"].IsNull))
            {
                int mapNum = (int)other["mapNum"].n;

                if (m_myNum < opMyNum)
                {
                    m_mapNum = mapNum;
                }
                else
                {
                    m_mapNum = m_sendMapNum;
                }
            }
            else
            {
                m_mapNum = m_sendMapNum;
            }

            if ((other["animIndex"] != null)
                && (!other["animIndex"].IsNull))
            {
                int animIndex = (int)other["animIndex"].n;

                // An index outside 0 to 2 from the opponent falls back to the local proposal.
                if (m_myNum < opMyNum && IsStageAnimIndex(animIndex))
                {
                    m_stageAnimIndex = animIndex;
                }
                else
                {
                    m_stageAnimIndex = m_sendAnimIndex;
                }
            }
            else
            {
                m_stageAnimIndex = m_sendAnimIndex;
            }

            if ((other["animReverse"] != null) && (!other["animReverse"].IsNull))
            {
                bool animReverse = other["animReverse"].b;

                if (m_myNum < opMyNum)
                {
                    m_animReverse = animReverse;
                }
                else
                {
                    m_animReverse = m_sendAnimReverse;
                }
            }
            else
            {
                m_animReverse = m_sendAnimReverse;
            }

            if ((other["windValue"] != null)
                && (!other["windValue"].IsNull))
            {
                int windValue = (int)other["windValue"].n;

                if (m_myNum < opMyNum)
                {
                    m_setWind = windValue;
                }
                else
                {
                    m_setWind = m_sendWindValue;
                }
            }
            else
            {
                m_setWind = m_sendWindValue;
            }
        }
        else
        {
            // With different map counts only the side with fewer maps sends proposals (see
            // SendProfile). With 5 maps locally and 3 for the opponent, the opponent's map from 0
            // to 2 arrives here and is taken, and the opponent, receiving none, uses its own, so
            // both agree.
            if ((other["mapNum"] != null) && (!other["mapNum"].IsNull))
            {
                m_mapNum = (int)other["mapNum"].n;
            }
            else
            {
                m_mapNum = m_sendMapNum;
            }

            if ((other["animIndex"] != null)
                && (!other["animIndex"].IsNull)
                && IsStageAnimIndex((int)other["animIndex"].n))
            {
                m_stageAnimIndex = (int)other["animIndex"].n;
            }
            else
            {
                m_stageAnimIndex = m_sendAnimIndex;
            }

            if ((other["animReverse"] != null) && (!other["animReverse"].IsNull))
            {
                m_animReverse = other["animReverse"].b;
            }
            else
            {
                m_animReverse = m_sendAnimReverse;
            }

            if ((other["windValue"] != null)
                && (!other["windValue"].IsNull))
            {
                m_setWind = (int)other["windValue"].n;
            }
            else
            {
                m_setWind = m_sendWindValue;
            }
        }

        // The old stage is removed at once so it never overlaps the new one in this frame.
        if (m_loadStage != null)
        {
            DestroyImmediate(m_loadStage);
        }

        // The index is padded to three digits, so map 4 loads Prefab/Multi_map/Multi_map_004.
        GameObject readyStage = Resources.Load(string.Format("Prefab/Multi_map/Multi_map_{0:000}", m_mapNum), typeof(GameObject)) as GameObject;

        // A map that cannot be loaded ends this pairing and starts a new search.
        if (readyStage == null)
        {
            m_isGetOpponentData = true;
            FindPlayer();
            return;
        }

        m_loadStage = Instantiate(readyStage);
        if (m_loadStage != null)
        {
            // Character rigs move to the stage's shooter points when the stage defines them, and
            // keep their place otherwise.
            if (m_loadStage.GetComponent<MultiSceneManager>().m_shooterL != null)
            {
                m_leftCharacter.transform.parent.position = m_loadStage.GetComponent<MultiSceneManager>().m_shooterL.position;
            }
            if (m_loadStage.GetComponent<MultiSceneManager>().m_shooterR != null)
            {
                m_rightCharacter.transform.parent.position = m_loadStage.GetComponent<MultiSceneManager>().m_shooterR.position;
            }
        }
        SetWind(m_setWind);

        // The side with the larger tie-break number takes the first turn; the other side computes
        // the opposite value, so the two agree.
        InitCharacter(m_myNum > opMyNum);

        // The tallies and rank are optional and keep their earlier values when missing; the
        // appearance fields below are read without checks.
        if (other["winCount"] != null && (!other["winCount"].IsNull))
        {
            m_opData.m_win = (int)other["winCount"].n;
        }
        if (other["loseCount"] != null && (!other["loseCount"].IsNull))
        {
            m_opData.m_lose = (int)other["loseCount"].n;
        }
        if (other["pvpRank"] != null && (!other["pvpRank"].IsNull))
        {
            m_opData.m_pvpRank = (int)other["pvpRank"].n;
        }
        if (other["pvpPercent"] != null && (!other["pvpPercent"].IsNull))
        {
            m_opData.m_pvpPercent = (int)other["pvpPercent"].n;
        }

        int opBodyIndex = (int)other["bodyIndex"].n;
        int opHeadIndex = (int)other["headIndex"].n;
        int opStickIndex = (int)other["stickIndex"].n;
        int opStickLevel = (int)other["stickLevel"].n;
        // A stick level of 0 becomes 1, the same default SendProfile uses.
        if (opStickLevel == 0)
        {
            opStickLevel = 1;
        }
        float opBodyPosy = other["bodyPosy"].f;
        string opCountryCode = other["countryCode"].str;

        m_opData.m_id = value;
        m_opData.m_headIndex = opHeadIndex;
        m_opData.m_flag = opCountryCode;

        Static.SaveUserData();

        if (m_leftCharacter.isMyCharacter)
        {
            m_leftCharacter.SetCharacterHead(Static.s_headIndex, Static.s_curCharacterPosY);
            m_leftCharacter.SetCharacterBody(Static.s_bodyIndex, Static.s_curCharacterPosY);
            int index = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
            int level = 1;
            if (index >= 0)
            {
                level = Static.s_itemStick[index].m_level;
            }
            m_leftCharacter.SetCharacterStick(Static.s_stickIndex, level);
            m_leftCharacter.SetHeadImage(Static.s_headIndex);
            m_leftCharacter.SetFlagImage(m_myData.m_flag);

            // plusLine sums the levels of the owned head, body and stick items, and items not
            // owned add nothing. For example, head level 2, an unowned body and stick level 3 give
            // 5.
            int plusLine = 0;
            int headItemIndex = Static.s_itemHead.FindIndex(x => x.m_index == Static.s_headIndex);
            if (headItemIndex >= 0)
            {
                plusLine += Static.s_itemHead[headItemIndex].m_level;
            }
            int bodyItemIndex = Static.s_itemBody.FindIndex(x => x.m_index == Static.s_bodyIndex);
            if (bodyItemIndex >= 0)
            {
                plusLine += Static.s_itemBody[bodyItemIndex].m_level;
            }
            int stickItemIndex = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
            if (stickItemIndex >= 0)
            {
                plusLine += Static.s_itemStick[stickItemIndex].m_level;
            }
            m_leftCharacter.m_plusLine = plusLine;

            m_rightCharacter.SetCharacterHead(opHeadIndex, opBodyPosy);
            m_rightCharacter.SetCharacterBody(opBodyIndex, opBodyPosy);
            m_rightCharacter.SetCharacterStick(opStickIndex, opStickLevel);
            m_rightCharacter.SetHeadImage(opHeadIndex);
            m_rightCharacter.SetFlagImage(m_opData.m_flag);
        }
        else if (m_rightCharacter.isMyCharacter)
        {
            m_rightCharacter.SetCharacterHead(Static.s_headIndex, Static.s_curCharacterPosY);
            m_rightCharacter.SetCharacterBody(Static.s_bodyIndex, Static.s_curCharacterPosY);
            int index = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
            int level = 1;
            if (index >= 0)
            {
                level = Static.s_itemStick[index].m_level;
            }
            m_rightCharacter.SetCharacterStick(Static.s_stickIndex, level);
            m_rightCharacter.SetHeadImage(Static.s_headIndex);
            m_rightCharacter.SetFlagImage(m_myData.m_flag);

            int plusLine = 0;
            int headItemIndex = Static.s_itemHead.FindIndex(x => x.m_index == Static.s_headIndex);
            if (headItemIndex >= 0)
            {
                plusLine += Static.s_itemHead[headItemIndex].m_level;
            }
            int bodyItemIndex = Static.s_itemBody.FindIndex(x => x.m_index == Static.s_bodyIndex);
            if (bodyItemIndex >= 0)
            {
                plusLine += Static.s_itemBody[bodyItemIndex].m_level;
            }
            int stickItemIndex = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
            if (stickItemIndex >= 0)
            {
                plusLine += Static.s_itemStick[stickItemIndex].m_level;
            }
            m_rightCharacter.m_plusLine = plusLine;

            m_leftCharacter.SetCharacterHead(opHeadIndex, opBodyPosy);
            m_leftCharacter.SetCharacterBody(opBodyIndex, opBodyPosy);
            m_leftCharacter.SetCharacterStick(opStickIndex, opStickLevel);
            m_leftCharacter.SetHeadImage(opHeadIndex);
            m_leftCharacter.SetFlagImage(m_opData.m_flag);
        }

        m_leftCharacter.SetInitAnimation();
        m_rightCharacter.SetInitAnimation();

        m_leftCharacter.SetBallColor();
        m_rightCharacter.SetBallColor();

        m_leftCharacter.InitItems();
        m_rightCharacter.InitItems();

        // Clears the local boost picks for the new round; pending gold was already reset by
        // RoomConnected or committed by WaitReady.
        OnInitSelectItem();

        // On a rematch the result panel is still open, so it first plays its closing animation and
        // then reopens the start panel with fresh tallies and the timer. On a new pairing the
        // start panel is already open and gets the opponent's details directly.
        if (m_multiResult != null && m_panelResult.activeSelf)
        {
            m_multiResult.GetComponent<AnimatorCallback>().Play("Multi_UiResult end", delegate ()
            {
                m_panelResult.SetActive(false);

                m_panelStart.SetActive(true);
                m_panelStart.GetComponent<AudioSource>().Play();
                m_multiStart.InitItems();

                m_multiStart.m_opSide.ShowImageReady(false);
                m_multiStart.m_mySide.ShowImageReady(false);

                m_multiStart.m_mySide.SetTextGold(Static.s_goldCount);
                m_multiStart.m_opSide.SetTextWin(m_opData.m_win);
                m_multiStart.m_opSide.SetTextLose(m_opData.m_lose);
                m_multiStart.m_mySide.SetTextWin(m_myData.m_win);
                m_multiStart.m_mySide.SetTextLose(m_myData.m_lose);

                m_multiStart.OnFoundOpponent();

                // The bar fills over 30 seconds while the text counts down once per accumulated
                // second. When it finishes, SendReady is called as if the player had pressed
                // ready, which either pays the entry or opens the shop.
                int timer = 30;
                float dtSum = 0f;
                m_multiStart.m_imageTimer.DOKill();
                m_multiStart.m_imageTimer.fillAmount = 0f;
                m_multiStart.m_textTimer.text = "30";

                // Timer
                m_multiStart.m_imageTimer.DOFillAmount(1f, 30f).SetEase(Ease.Linear).OnUpdate(delegate ()
                {
                    dtSum += Time.deltaTime;
                    if (dtSum >= 1f)
                    {
                        timer--;
                        dtSum = 0f;

                        m_multiStart.m_textTimer.text = timer.ToString();
                    }
                    return;
                }).OnComplete(delegate ()
                {
                    m_multiStart.m_textTimer.text = "0";

                    SendReady();

                    return;
                });

                return;
            });
        }
        else if (m_multiStart != null && m_panelStart.activeSelf)
        {
            m_multiStart.m_opSide.SetTextId(m_opData.m_id);
            m_multiStart.m_opSide.SetImageHead(m_opData.m_headIndex);
            m_multiStart.m_opSide.SetImageFlag(m_opData.m_flag);
            m_multiStart.m_opSide.SetImageGrade(m_opData.m_pvpRank, m_opData.m_pvpPercent);
            m_multiStart.m_opSide.SetTextWin(m_opData.m_win);
            m_multiStart.m_opSide.SetTextLose(m_opData.m_lose);
            m_multiStart.m_opSide.ShowImageFinding(false);

            m_multiStart.InitItems();

            m_multiStart.m_mySide.SetTextGold(Static.s_goldCount);
            m_multiStart.m_opSide.ShowImageReady(false);
            m_multiStart.m_mySide.ShowImageReady(false);
            m_multiStart.OnFoundOpponent();

            int timer = 30;
            float dtSum = 0f;
            m_multiStart.m_imageTimer.DOKill();
            m_multiStart.m_imageTimer.fillAmount = 0f;
            m_multiStart.m_textTimer.text = "30";

            // Timer
            m_multiStart.m_imageTimer.DOFillAmount(1f, 30f).SetEase(Ease.Linear).OnUpdate(delegate ()
            {
                dtSum += Time.deltaTime;
                if (dtSum >= 1f)
                {
                    timer--;
                    dtSum = 0f;

                    m_multiStart.m_textTimer.text = timer.ToString();
                }
                return;
            }).OnComplete(delegate ()
            {
                m_multiStart.m_textTimer.text = "0";

                SendReady();

                return;
            });
        }

        // Marks the profile as handled: the CONNECTED loop ends and later copies of this profile
        // are ignored.
        m_isGetOpponentData = true;
    }

    public void WaitConnect()
    {
        SendProfile();
    }

    /// <summary>
    /// Agrees to a rematch, once. Fresh proposals and a new tie-break number are drawn because the
    /// rematch goes through OPPROFILE again, and WaitRematch sends the profile at once if the
    /// opponent already agreed. The rematch message is sent last.
    /// </summary>
    public void SendRematchYES()
    {
        if (m_isMyRematch)
        {
            return;
        }

        if (m_multiResult != null && m_panelResult.activeSelf)
        {
            m_multiResult.OnRematch();
        }

        m_myNum = UnityEngine.Random.Range(0, 1000000);

        m_sendMapNum = UnityEngine.Random.Range(0, m_maxMapIndex);

        m_sendAnimIndex = UnityEngine.Random.Range(0, 3);
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            m_sendAnimReverse = true;
        }
        else
        {
            m_sendAnimReverse = false;
        }

        m_sendWindValue = UnityEngine.Random.Range(1, 4);
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            m_sendWindValue *= -1;
        }

        m_isMyRematch = true;
        WaitRematch();

        Multiplay.Instance.OnSendRematchMessageAll();
    }

    public IEnumerator StartSendRematch()
    {
        while (!m_isGetOpponentData)
        {
            if (Multiplay.Instance != null)
            {
                Multiplay.Instance.OnSendRematchMessageAll();
            }
            yield return new WaitForSeconds(1);
        }
        yield return 0;
    }

    /// <summary>
    /// Declines the rematch, tells the opponent and heads to the main menu.
    /// </summary>
    public void SendRematchNO()
    {
        m_isOpRematch = false;
        m_isMyRematch = false;

        Multiplay.Instance.OnSendNORematchMessageAll();

        OnGoToMap();
    }

    bool m_isFindPlayer = false;
    /// <summary>
    /// In nearby mode after a pause it just returns to the discovery panel and logs the screen.
    /// Otherwise it runs once: it reloads MultiScene when paused, or leaves the room, and
    /// OnLeftRoom then acts on m_isFindPlayer.
    /// </summary>
    public void FindPlayer()
    {
        if (m_isFindPlayer)
        {
            return;
        }

        if (m_isGoToNearBy && m_isPause)
        {
            SetPanelDiscovery();

            if (GoogleAnalyticsV4.getInstance() != null)
            {
                GoogleAnalyticsV4.getInstance().LogEvent("Event", "Nearby Scene", string.Empty, 0);
                GoogleAnalyticsV4.getInstance().LogScreen("Nearby Scene");
                GoogleAnalyticsV4.getInstance().DispatchHits();
            }

            return;
        }

        m_isFindPlayer = true;

        if (m_isPause)
        {
            SceneManager.LoadScene("MultiScene");
        }
        else
        {
            Multiplay.Instance.OnLeaveRoom();
        }
    }

    /// <summary>
    /// When both sides have agreed, the profile exchange restarts through SendProfile and both
    /// flags clear for the next round.
    /// </summary>
    void WaitRematch()
    {
        if (m_isOpRematch && m_isMyRematch)
        {
            SendProfile();

            m_isMyRematch = false;
            m_isOpRematch = false;
        }
    }

    void ShowStartPanel()
    {
        if (m_multiStart != null && m_panelStart.activeSelf)
        {
            m_multiStart.m_mySide.SetTextId(m_myData.m_id);
            m_multiStart.m_mySide.SetTextGold(Static.s_goldCount);
        }
    }

    /// <summary>
    /// Entry costs 100 on top of any boosts already picked, measured against s_goldCount plus
    /// m_usedCoin. For example, gold 180 with two boosts (m_usedCoin -100) leaves 80, so the shop
    /// opens. Otherwise the cost is added to the pending spend, READY is sent with the three boost
    /// flags, and WaitReady checks whether the round can start.
    /// </summary>
    public void SendReady()
    {
        if (m_isMyReady)
        {
            return;
        }

        if (Static.s_goldCount + m_usedCoin < 100)
        {
            m_popShop.Show();
            return;
        }

        m_usedCoin -= 100;
        m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);

        m_isMyReady = true;

        JSONObject protocol = new JSONObject(JSONObject.Type.OBJECT);
        protocol.AddField("MessageType", "READY");
        protocol.AddField("Value", "YES");

        JSONObject other = new JSONObject(JSONObject.Type.OBJECT);
        other.AddField("selectItem1", m_selectItem1);
        other.AddField("selectItem2", m_selectItem2);
        other.AddField("selectItem3", m_selectItem3);

        protocol.AddField("OtherValue", other);

        Multiplay.Instance.OnSendMessageToAll(true, System.Text.Encoding.UTF8.GetBytes(protocol.Print(false)));

        if (m_multiStart != null && m_panelStart.activeSelf)
        {
            m_multiStart.m_mySide.ShowImageReady(true);
            m_multiStart.OnReady();
        }

        WaitReady();
    }

    /// <summary>
    /// When both sides are ready, the flags clear, the countdown stops and the map choice plays,
    /// followed by the start animation. Its final callback clears m_isGetOpponentData for the next
    /// exchange and adds the negative m_usedCoin to gold; gold 500 with one boost becomes 350. It
    /// then saves and starts the left character's timer.
    /// </summary>
    void WaitReady()
    {
        if (m_isOpReady && m_isMyReady)
        {
            m_isMyReady = false;
            m_isOpReady = false;

            m_multiStart.m_imageTimer.DOKill();

            if (m_multiStart != null && m_panelStart.activeSelf)
            {
                m_multiStart.SetChoiceMap(m_mapNum, delegate ()
                {
                    m_multiStart.m_textDescript.gameObject.SetActive(false);
                    m_multiStart.m_choiceMap.SetActive(false);

                    m_multiStart.GetComponent<AnimatorCallback>().Play("Multi Ui Start2", delegate ()
                    {
                        m_isGetOpponentData = false;
                        m_loadStage.GetComponent<AudioSource>().Play();
                        Static.s_goldCount += m_usedCoin;
                        Static.SaveUserData();
                        m_usedCoin = 0;
                        m_leftCharacter.StartTimer();
                        m_panelStart.SetActive(false);

                        return;
                    });

                    return;
                });


            }
        }
    }

    /// <summary>
    /// value true gives the turn to the left character and shows the local turn indicator; false
    /// gives it to the right and marks the local side as waiting. The left character is always
    /// flagged as the first-turn one.
    /// </summary>
    void InitCharacter(bool value)
    {
        MultiStatic.s_isWaitingMessage = !value;
        m_opTurn.SetActive(!value);
        m_myTurn.SetActive(value);

        m_leftCharacter.InitHealth();
        m_leftCharacter.Init();
        m_rightCharacter.InitHealth();
        m_rightCharacter.Init();

        m_leftCharacter.isFirstTurn = true;
        m_leftCharacter.SetTurn(value);
        m_rightCharacter.isFirstTurn = false;
        m_rightCharacter.SetTurn(!value);

        m_leftCharacter.InitTimer();
        m_rightCharacter.InitTimer();
    }

    /// <summary>
    /// Agreed wind value; SetWindValue and GetWindValue only store and read it, and only SetWind
    /// moves it into physics.
    /// </summary>
    int m_setWind = 0;
    public void SetWindValue(int windValue)
    {
        m_setWind = windValue;
    }

    public int GetWindValue()
    {
        return m_setWind;
    }

    /// <summary>
    /// Plays the stage animation at the current index, or its "_R" variant when reversed, and then
    /// steps the index back and forth across 0 to 2. Starting at 1 going forward, it plays 1, 2,
    /// 2_R, 1_R, 0_R, 0, 1 and so on. The stage needs at least three animation names.
    /// </summary>
    public void SetMapAnimation()
    {
        if (m_loadStage != null && m_loadStage.GetComponent<MultiSceneManager>().m_animationName.Length >= 3
            && m_stageAnimIndex >= 0 && m_stageAnimIndex < m_loadStage.GetComponent<MultiSceneManager>().m_animationName.Length)
        {
            string anim = m_loadStage.GetComponent<MultiSceneManager>().m_animationName[m_stageAnimIndex];
            if (m_animReverse)
            {
                m_loadStage.GetComponent<AnimatorCallback>().Play(anim + "_R", delegate ()
                {
                    return;
                });
            }
            else
            {
                m_loadStage.GetComponent<AnimatorCallback>().Play(anim, delegate ()
                {
                    return;
                });
            }

            if (m_animReverse)
            {
                m_stageAnimIndex--;
                if (m_stageAnimIndex < 0)
                {
                    m_stageAnimIndex = 0;
                    m_animReverse = false;
                }
            }
            else
            {
                m_stageAnimIndex++;
                if (m_stageAnimIndex > 2)
                {
                    m_stageAnimIndex = 2;
                    m_animReverse = true;
                }
            }
        }
    }

    /// <summary>
    /// Both timers are reset, and then the right character's starts when isFirst is true and the
    /// left's otherwise.
    /// </summary>
    public void SetTimer(bool isFirst)
    {
        m_leftCharacter.InitTimer();
        m_rightCharacter.InitTimer();

        if (isFirst)
        {
            m_rightCharacter.StartTimer();
        }
        else
        {
            m_leftCharacter.StartTimer();
        }
    }

    /// <summary>
    /// Before the opponent's character shoots at pos, its own collider is off and the target's is
    /// on, so the shot cannot hit the shooter. When the shot finishes, the colliders swap, the
    /// local turn indicator shows and the local side stops waiting.
    /// </summary>
    void PlayOpponent(Vector3 pos)
    {
        if (!m_leftCharacter.isMyCharacter)
        {
            m_rightCharacter.SetCollider(true);
            m_leftCharacter.SetCollider(false);

            m_leftCharacter.ShotWithDir(pos, delegate ()
            {
                MultiStatic.s_isWaitingMessage = false;
                m_opTurn.SetActive(false);
                m_myTurn.SetActive(true);
                m_leftCharacter.SetCollider(true);
                m_rightCharacter.SetCollider(false);
                return;
            });
        }
        else if (!m_rightCharacter.isMyCharacter)
        {
            m_leftCharacter.SetCollider(true);
            m_rightCharacter.SetCollider(false);

            m_rightCharacter.ShotWithDir(pos, delegate ()
            {
                MultiStatic.s_isWaitingMessage = false;
                m_opTurn.SetActive(false);
                m_myTurn.SetActive(true);
                m_leftCharacter.SetCollider(false);
                m_rightCharacter.SetCollider(true);
                return;
            });
        }
    }

    /// <summary>
    /// Boost picks for the current round, sent in READY.
    /// </summary>
    bool m_selectItem1 = false;
    bool m_selectItem2 = false;
    bool m_selectItem3 = false;

    /// <summary>
    /// Only the flags are reset; the pending spend and the panel toggles are left as they are.
    /// </summary>
    public void OnInitSelectItem()
    {
        m_selectItem1 = false;
        m_selectItem2 = false;
        m_selectItem3 = false;
    }

    /// <summary>
    /// Buying a boost needs 50 of the gold still free (s_goldCount plus m_usedCoin), adds 50 to the
    /// pending spend and raises the win reward by 100. With gold 80 and one boost already picked,
    /// 30 is free, so the toggle is forced off and the shop opens.
    /// </summary>
    public void OnSelectedItem1(bool isOn)
    {
        if (isOn)
        {
            if (Static.s_goldCount + m_usedCoin < 50)
            {
                m_panelStart.GetComponent<MultiStartPanel>().m_item1.isOn = false;
                m_popShop.Show();
                return;
            }

            m_usedCoin -= 50;
            m_rewardCoin += 100;
            m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
            m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);
            Static.SaveUserData();
            m_selectItem1 = isOn;
        }
        else
        {
            // A refund happens only if this boost was really bought. A toggle forced off for lack
            // of gold (above) also arrives here, and the flag check keeps it from adding 50 that
            // was never spent.
            if (m_selectItem1)
            {
                m_usedCoin += 50;
                m_rewardCoin -= 100;
                m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
                m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);
                Static.SaveUserData();
                m_selectItem1 = isOn;
            }
        }

        // The local character shows the boost state even when it was turned off without a refund.
        if (m_leftCharacter.isMyCharacter)
        {
            m_leftCharacter.SetItem1(isOn);
        }
        else
        {
            m_rightCharacter.SetItem1(isOn);
        }
    }

    /// <summary>
    /// Same rules as boost 1: 50 pending spend, +100 reward and a refund only for a real purchase.
    /// </summary>
    public void OnSelectedItem2(bool isOn)
    {
        if (isOn)
        {
            if (Static.s_goldCount + m_usedCoin < 50)
            {
                m_panelStart.GetComponent<MultiStartPanel>().m_item2.isOn = false;
                m_popShop.Show();
                return;
            }

            m_usedCoin -= 50;
            m_rewardCoin += 100;
            m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
            m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);
            Static.SaveUserData();
            m_selectItem2 = isOn;
        }
        else
        {
            if (m_selectItem2)
            {
                m_usedCoin += 50;
                m_rewardCoin -= 100;
                m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
                m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);
                Static.SaveUserData();
                m_selectItem2 = isOn;
            }
        }

        // Boost 2 shows the power bar, as it does for the opponent in READY.
        if (m_leftCharacter.isMyCharacter)
        {
            m_leftCharacter.SetItem2(isOn);
            m_leftCharacter.SetPowerPar(isOn);
        }
        else
        {
            m_rightCharacter.SetItem2(isOn);
            m_rightCharacter.SetPowerPar(isOn);
        }

    }

    /// <summary>
    /// Same rules as boost 1 for the third boost, which only sets the item on the local character.
    /// </summary>
    public void OnSelectedItem3(bool isOn)
    {
        if (isOn)
        {
            if (Static.s_goldCount + m_usedCoin < 50)
            {
                m_panelStart.GetComponent<MultiStartPanel>().m_item3.isOn = false;
                m_popShop.Show();
                return;
            }

            m_usedCoin -= 50;
            m_rewardCoin += 100;
            m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
            m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);
            Static.SaveUserData();
            m_selectItem3 = isOn;
        }
        else
        {
            if (m_selectItem3)
            {
                m_usedCoin += 50;
                m_rewardCoin -= 100;
                m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
                m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);
                Static.SaveUserData();
                m_selectItem3 = isOn;
            }
        }

        if (m_leftCharacter.isMyCharacter)
        {
            m_leftCharacter.SetItem3(isOn);
        }
        else
        {
            m_rightCharacter.SetItem3(isOn);
        }
    }
}
