/*
 * Runs a two-player nearby match: connecting, agreeing on one shared stage, showing the start and
 * result panels, relaying shots, and keeping coins and win/loss counts. After RoomConnected, a
 * coroutine sends CONNECTED every second until an opponent profile is handled. Each CONNECTED
 * received is answered with SendProfile, and OPPROFILE uses a random number from each side to
 * settle map, wind, stage animation and who moves first, so both devices reach the same result.
 * Both players then confirm through SendReady, or the 30-second timer does it for them, and
 * WaitReady starts play once both ready flags are set. Shots arrive through PLAY, ShowGameOver
 * closes the match, and a rematch repeats the profile exchange once both sides agree; leaving,
 * pausing or a missing stage reloads NearbyScene through FindPlayer or OnGoToMap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using LostPolygon.AndroidBluetoothMultiplayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class NearByManager : MonoBehaviour
{
    public int m_testMap = -1;
    public PlayerController m_leftCharacter;
    public PlayerController m_rightCharacter;
    public Text m_textWaiting;
    public Text m_textYourTurn;
    public GameObject m_myTurn;
    public GameObject m_opTurn;
    /// <summary>
    /// Local and opponent profiles and tallies shown on the start and result panels; m_opData is
    /// filled from the opponent's OPPROFILE message.
    /// </summary>
    public PlayerData m_myData = new PlayerData();
    public PlayerData m_opData = new PlayerData();
    /// <summary>
    /// Number of stage prefabs this device offers. Random map picks fall in 0 to m_maxMapIndex - 1,
    /// so 5 gives maps 0 to 4. It is also sent in CONNECTED so both sides can compare map counts.
    /// </summary>
    public int m_maxMapIndex = 5;
    public GameObject m_loadStage;
    public GameObject m_panelResult;
    public GameObject m_panelStart;
    public GameObject m_panelDiscovery;
    MultiResultPanel m_multiResult;
    MultiStartPanel m_multiStart;
    NearByDiscoveryPanel m_nearbyDiscover;

    /// <summary>
    /// Gold paid out on a win: 200 base plus 100 for each item this side selected, so two items
    /// give 400. ShowGameOver puts it back to 200 after every result.
    /// </summary>
    int m_rewardCoin = 200;
    public Text m_textRewardCoin;
    public PopShop m_popShop;
    public PopNearbyMessage m_popRequest;
    public PopNearbyMessage m_popReject;

    /// <summary>
    /// Each side's rematch request; WaitRematch runs the profile exchange once both are true and
    /// then clears both.
    /// </summary>
    public bool m_isOpRematch;
    public bool m_isMyRematch;

    /// <summary>
    /// Each side's ready state; WaitReady starts the round once both are true and clears both
    /// first.
    /// </summary>
    public bool m_isMyReady;
    public bool m_isOpReady;

    bool m_isMyConnected;
    bool m_isOpConnected;

    /// <summary>
    /// True once an opponent profile has been applied or given up on. It ends the CONNECTED loop in
    /// StartSendConnected and makes OPPROFILE ignore repeats until WaitReady clears it when play
    /// begins.
    /// </summary>
    bool m_isGetOpponentData;

    /// <summary>
    /// Pending gold change for the coming match, kept as a negative amount: each selected item and
    /// the entry fee subtract 100. The gold on screen is Static.s_goldCount plus this value, and
    /// WaitReady adds it to the saved gold only when play starts.
    /// </summary>
    public int m_usedCoin;

    public Camera m_camera;
    public GameObject m_btnHost;
    public GameObject m_btnFind;
    public GameObject m_btnDisconnect;
    public GameObject m_loading;

    /// <summary>
    /// Cached scene instance behind Instance.
    /// </summary>
    private static NearByManager _instance;

    public BluetoothNetworkHelper helper;

    public AndroidBluetoothNetworkManagerHelper bluetoothNetworkHelper;


    bool m_isGoToMap = false;

    List<Participant> m_participants;
    Participant m_myself;

    bool m_isPause;
    /// <summary>
    /// Random number from 0 to 999999 exchanged in OPPROFILE. The larger number moves first, and
    /// when both map counts match it also supplies the shared stage settings. Equal numbers are
    /// rolled again.
    /// </summary>
    int m_myNum;
    /// <summary>
    /// Map index agreed in OPPROFILE and used to load the stage prefab.
    /// </summary>
    int m_mapNum;
    bool m_isPauseToHome;

    /// <summary>
    /// This side's own stage proposals, rolled in RoomConnected and SendRematchYES and sent in
    /// OPPROFILE. They stay candidates until OPPROFILE settles m_mapNum, m_stageAnimIndex,
    /// m_animReverse and m_setWind.
    /// </summary>
    int m_sendMapNum;
    int m_sendAnimIndex;
    bool m_sendAnimReverse;
    int m_sendWindValue;

    bool m_isRoomConnected = false;
    /// <summary>
    /// Opponent's map count taken from CONNECTED. It stays 0 until the first CONNECTED, and
    /// OPPROFILE returns early while it is 0.
    /// </summary>
    int m_opMapCount;
    /// <summary>
    /// Count of CONNECTED messages received by this instance; once it passes 5, CONNECTED restarts
    /// the search through FindPlayer.
    /// </summary>
    int m_connectedCount;
    /// <summary>
    /// Number of items the opponent chose, recounted on each READY and used for the payout shown on
    /// a loss.
    /// </summary>
    int m_opSelectItemCount;

    bool m_isFindPlayer;

    /// <summary>
    /// Wind agreed in OPPROFILE, or the latest value received in PLAY.
    /// </summary>
    int m_setWind;
    /// <summary>
    /// Position and direction that SetMapAnimation walks through the stage's three animations.
    /// </summary>
    int m_stageAnimIndex = 0;
    bool m_animReverse = false;

    /// <summary>
    /// Local item choices, sent in READY and charged through m_usedCoin.
    /// </summary>
    bool m_selectItem1 = false;
    bool m_selectItem2 = false;
    bool m_selectItem3 = false;

    public static NearByManager Instance
    {
        get
        {
            // Looks up the scene's NearByManager on first use and caches it. Unity's object truth
            // test also treats a destroyed instance as missing, so the lookup runs again after a
            // scene change.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(NearByManager)) as NearByManager;
            }
            return _instance;
        }
    }

    /// <summary>
    /// Host and join change the UI in the same way: both entry buttons hide, and the disconnect
    /// button and loading indicator show, while the helper starts the server or the client side.
    /// </summary>
    public void OnStartServer()
    {
        helper.StartServer();
        m_btnFind.SetActive(false);
        m_btnHost.SetActive(false);
        m_btnDisconnect.SetActive(true);
        m_loading.SetActive(true);
    }

    public void OnConnectServer()
    {
        helper.StartClient();
        m_btnFind.SetActive(false);
        m_btnHost.SetActive(false);
        m_btnDisconnect.SetActive(true);
        m_loading.SetActive(true);
    }

    /// <summary>
    /// OnGoToMap, OnGoToMulti and FindPlayer all call this before they load a scene.
    /// </summary>
    public void OnDisconnect()
    {
        helper.Disconnect();
    }

    public void Log(string text)
    {
    }

    /// <summary>
    /// Loads the saved single-player and multiplayer data first, then initialises both profiles and
    /// copies the saved wins, losses and rank into m_myData. Panel components are cached only when
    /// their objects are assigned, so later code checks these caches for null.
    /// </summary>
    void Start()
    {
        
        Debug.Log("[holeinone]Start");
        Static.LoadUserData();
        MultiStatic.LoadUserData();

        m_btnFind.SetActive(true);
        m_btnHost.SetActive(true);

        m_myData.Init();
        m_opData.Init();

        m_myData.m_win = MultiStatic.s_winCount;
        m_myData.m_lose = MultiStatic.s_loseCount;
        m_myData.m_pvpRank = Static.s_myPvpRank;

        if (m_panelStart)
        {
            m_multiStart = m_panelStart.GetComponent<MultiStartPanel>();
        }

        if (m_panelResult)
        {
            m_multiResult = m_panelResult.GetComponent<MultiResultPanel>();
        }

        if (m_panelDiscovery)
        {
            m_nearbyDiscover = m_panelDiscovery.GetComponent<NearByDiscoveryPanel>();
        }

        // Analytics is logged only when its singleton exists.
        if (GoogleAnalyticsV4.getInstance() != null)
        {
            GoogleAnalyticsV4.getInstance().LogScreen("NearBy Scene");
            GoogleAnalyticsV4.getInstance().DispatchHits();
        }
    }

    /// <summary>
    /// Runs the connect sequence once per room: RoomConnected sets m_isRoomConnected, so later
    /// calls do nothing. It then swaps the discovery panel for the start panel, filled with the
    /// local player's name, gold, head, flag, grade and record.
    /// </summary>
    public void SetReady()
    {
        if (!m_isRoomConnected)
        {
            RoomConnected(true);


            m_panelStart.SetActive(true);
            m_panelStart.GetComponent<AudioSource>().Play();
            m_multiStart.m_mySide.SetTextId(PlayGamesPlatform.Instance.GetUserDisplayName());

            // Shows the base payout, for example "+200", before any item is picked.
            m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);

            m_multiStart.m_mySide.SetTextGold(Static.s_goldCount);
            m_multiStart.m_mySide.SetImageHead(Static.s_headIndex);
            string countryCode = DGSingleton<DGNative>.Instance.UserLocaleCountryCode;
            m_multiStart.m_mySide.SetImageFlag(countryCode);
            m_multiStart.m_mySide.SetImageGrade(m_myData.m_pvpRank, m_myData.m_pvpPercent);
            m_multiStart.m_mySide.SetTextWin(m_myData.m_win);
            m_multiStart.m_mySide.SetTextLose(m_myData.m_lose);

            m_panelDiscovery.SetActive(false);
        }
    }

    /// <summary>
    /// m_isGoToMap is shared with OnGoToMulti, so after the first call, further calls of either
    /// method do nothing until the scene reload replaces this object.
    /// </summary>
    public void OnGoToMap()
    {
        if (m_isGoToMap)
        {
            return;
        }
        m_isGoToMap = true;
        OnDisconnect();
        SceneManager.LoadScene("NearbyScene");
    }

    public void OnGoToMulti()
    {
        if (m_isGoToMap)
        {
            return;
        }
        m_isGoToMap = true;
        OnDisconnect();
        SceneManager.LoadScene("MultiScene");
    }

    /// <summary>
    /// Records and shows a finished match. A win pays m_rewardCoin into the saved gold and counts a
    /// win; a loss counts a loss and shows what the opponent earned. Either way the tallies are
    /// saved and, when signed in, reported, the turn markers hide and both characters are set to
    /// game over.
    /// </summary>
    public void ShowGameOver(bool isWin)
    {
        // Both sides may see the last hit and each tell the other: the result counts once.
        if (m_panelResult.activeSelf)
        {
            return;
        }

        m_panelResult.SetActive(true);
        // The loaded stage stays in place until the result animation finishes, and is destroyed in
        // its callback.
        m_multiResult.GetComponent<AnimatorCallback>().Play("Multi_UiResult", () =>
        {
            Destroy(m_loadStage);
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

        if (isWin)
        {
            m_multiResult.m_win.SetActive(true);
            m_multiResult.m_lose.SetActive(false);
            m_multiResult.m_mySide.ShowImageTear(false);
            m_multiResult.m_opSide.ShowImageTear(true);

            m_multiResult.m_winMe.SetActive(true);
            m_multiResult.m_winYou.SetActive(false);

            // Gold from a win is saved right away, unlike item and entry spending, which waits for
            // WaitReady.
            m_myData.m_win++;
            m_opData.m_lose++;
            Static.s_goldCount += m_rewardCoin;
            Static.SaveUserData();
            m_multiResult.m_textGoldWinMe.text = string.Format("+{0}", m_rewardCoin);

            // The gold label is punched and refreshed 2.5 seconds after the result panel opens.
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(2.5f);
            seq.AppendCallback(() =>
            {
                m_multiResult.m_mySide.m_textGold.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0f), 0.5f, 10);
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
            // Mirrors the opponent's own m_rewardCoin: 200 plus 100 for each item in its READY
            // message, so two items show "+400".
            m_multiResult.m_textGoldWinYou.text = string.Format("+{0}", 200 + (m_opSelectItemCount * 100));

            m_myData.m_lose++;
            m_opData.m_win++;
        }
        // Resets the payout so item choices in the next start panel build up from 200 again.
        m_rewardCoin = 200;
        m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);

        // The tallies are saved, and reported when signed in, on both the win and the loss path.
        MultiStatic.s_winCount = m_myData.m_win;
        MultiStatic.s_loseCount = m_myData.m_lose;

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

        // Sets the same waiting flag that InitCharacter gives the side that moves second.
        MultiStatic.s_isWaitingMessage = true;
    }

    /// <summary>
    /// Wind is the x part of global gravity, with y and z kept: wind -2 with gravity (0, -9.81, 0)
    /// gives (-2, -9.81, 0). A loaded stage's MultiSceneManager also receives the value.
    /// </summary>
    public void SetWind(float windValue)
    {
        var v = Physics.gravity;
        v.x = windValue;
        Physics.gravity = v;
        if (m_loadStage != null)
        {
            m_loadStage.GetComponent<MultiSceneManager>().SetWind(windValue);
        }
    }

    /// <summary>
    /// Clears only the x part of gravity, and the stage's wind too, when a stage is loaded.
    /// </summary>
    public void WindZero()
    {
        var v = Physics.gravity;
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
    /// Only characters with health above 0 start following the ball.
    /// </summary>
    public void InitLookAtBall(Transform ball)
    {
        if (m_leftCharacter.health > 0)
        {
            m_leftCharacter.InitLookAtBall(ball);
        }
        if (m_rightCharacter.health > 0)
        {
            m_rightCharacter.InitLookAtBall(ball);
        }
    }

    public void OnConnectMultiplay()
    {
    }


    


    /// <summary>
    /// Builds and sends OPPROFILE. Value holds the display name. OtherValue holds this side's
    /// number, record, rank, cosmetics, stick level, body height and lower-case country code. Stage
    /// proposals are added only when this side's map count is at most the opponent's, so proposals
    /// come from a side whose maps the other can load. The local id, flag and head are also stored
    /// in m_myData.
    /// </summary>
    void SendProfile()
    {
        string countryCode = DGSingleton<DGNative>.Instance.UserLocaleCountryCode.ToLower();

        if (countryCode.CompareTo(string.Empty) != 0)
        {

        }


        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        json.AddField("MessageType", "OPPROFILE");
        json.AddField("Value", PlayGamesPlatform.Instance.GetUserDisplayName());

        JSONObject other = new JSONObject(JSONObject.Type.OBJECT);
        other.AddField("myNum", m_myNum);
        // Example: this side has 5 maps and the opponent 6. Here 5 <= 6, so this side sends its
        // picks; the opponent checks 6 <= 5, which is false, and sends none. OPPROFILE on both
        // devices then lands on this side's map.
        if(m_maxMapIndex <= m_opMapCount)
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
        // The stick level comes from the owned item that matches the equipped stick, and is 1 when
        // there is no match.
        int stickIndex = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
        int stickLevel = 1;
        if (stickIndex >= 0)
        {
            stickLevel = Static.s_itemStick[stickIndex].m_level;
        }
        other.AddField("stickLevel", stickLevel);
        Debug.Log("my body y " + Static.s_curCharacterPosY);
        other.AddField("bodyPosy", Static.s_curCharacterPosY);
        other.AddField("countryCode", countryCode);

        json.AddField("OtherValue", other);

        m_myData.m_id = PlayGamesPlatform.Instance.GetUserDisplayName();
        m_myData.m_flag = countryCode;
        m_myData.m_headIndex = Static.s_headIndex;

        NearByPlay.Instance.OnSendMessageToAll(true, Encoding.UTF8.GetBytes(json.Print(false)));

        // Refreshes the local name and gold, but only while the start panel is visible.
        ShowStartPanel();
    }

    /// <summary>
    /// Acts only when pausing and only away from the discovery panel. On the start panel it
    /// restarts the search through FindPlayer. On the result panel it disconnects and shows the
    /// opponent as gone. In the middle of a match it disconnects, records a loss through
    /// ShowGameOver(false), and shows the same message.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus)
        {
            m_isPause = true;
            if (m_nearbyDiscover != null && !m_panelDiscovery.activeSelf)
            {
                if (m_multiStart != null && m_panelStart.activeSelf)
                {
                    FindPlayer();
                }
                else if (m_multiResult != null && m_panelResult.activeSelf)
                {
                    OnDisconnect();
                    m_multiResult.OnLeftOpponent();
                }
                else
                {
                    OnDisconnect();
                    ShowGameOver(false);
                    m_multiResult.OnLeftOpponent();

                }
            }
        }

    }

    /// <summary>
    /// Runs once. It counts a loss, saves the record, reports it when signed in, and reloads the
    /// search scene. Its flag also makes ParticipantLeft return early from then on.
    /// </summary>
    public void PauseToHome()
    {
        if (m_isPauseToHome)
        {
            return;
        }
        m_isPauseToHome = true;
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
    /// Handles the opponent leaving, based on which panel is visible. On the result panel it
    /// disconnects and shows the opponent as gone. On the start panel it restarts the search. In
    /// the middle of a match, ShowGameOver(true) gives the remaining player the win and opens the
    /// result panel, which OnLeftOpponent then updates.
    /// </summary>
    public void ParticipantLeft()
    {
        if (m_isPauseToHome)
        {
            return;
        }
        Debug.Log("[holeinone]ParticipantLeft");

        if (m_nearbyDiscover != null && !m_panelDiscovery.activeSelf)
        {
            if (m_multiResult != null && m_panelResult.activeSelf)
            {
                OnDisconnect();
                m_multiResult.OnLeftOpponent();
            }
            else if (m_multiStart != null && m_panelStart.activeSelf)
            {
                FindPlayer();
            }
            else
            {
                ShowGameOver(true);
                OnDisconnect();
                m_multiResult.OnLeftOpponent();
            }
            MultiStatic.s_isWaitingMessage = true;
            m_myTurn.SetActive(false);
            m_opTurn.SetActive(false);
        }
        else
        {
            // While the discovery panel is still open, the scene is simply reloaded.
            OnGoToMap();
        }
    }

    /// <summary>
    /// On success, rolls this side's number and stage proposals: map 0 to m_maxMapIndex - 1,
    /// animation 0 to 2, a random direction, and wind of size 1 to 3 with a random sign, so -3 to
    /// -1 or 1 to 3 and never 0. It then starts the repeating CONNECTED sender. A failed result
    /// changes nothing.
    /// </summary>
    public void RoomConnected(bool success)
    {
        if (success)
        {
            Debug.Log("success connected");
            m_isRoomConnected = true;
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
            if(UnityEngine.Random.Range(0,2) == 0)
            {
                m_sendWindValue *= -1;
            }

            m_isMyConnected = true;
            m_isGetOpponentData = false;
            // Started by name with one argument, the local map count.
            StartCoroutine("StartSendConnected", m_maxMapIndex);
        }
    }

    /// <summary>
    /// Sends CONNECTED once a second until m_isGetOpponentData is set. Each CONNECTED makes the
    /// opponent send a profile, so this loop keeps profiles coming until one is accepted, for
    /// example after both sides rolled the same number.
    /// </summary>
    public IEnumerator StartSendConnected(int mapCount)
    {
        int count = 0;
        while (!m_isGetOpponentData)
        {
            Debug.Log("Send Connect Message");
            SendConnect(mapCount);
            yield return new WaitForSeconds(1.0f);
        }
        yield return 0;
    }

    /// <summary>
    /// Sends nothing when no NearByPlay instance exists.
    /// </summary>
    public void SendConnect(int mapCount)
    {
        if (NearByPlay.Instance != null)
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("MessageType", "CONNECTED");
            json.AddField("Value", mapCount.ToString());
            Debug.Log("[holeinone]map count " + mapCount);
            NearByPlay.Instance.OnSendMessageToAll(true, Encoding.UTF8.GetBytes(json.Print(false)));
        }
    }

    /// <summary>
    /// The value is parsed as the opponent's map count, and every call answers with a profile. On
    /// the sixth call and after, FindPlayer restarts the search, and WaitConnect still runs
    /// afterwards.
    /// </summary>
    public void CONNECTED(string value)
    {
        Debug.Log("[holeinone] op connected value " + value);
        m_opMapCount = int.Parse(value);
        m_connectedCount++;
        if (m_connectedCount > 5)
        {
            FindPlayer();
        }
        WaitConnect();
    }

    /// <summary>
    /// Applies an opponent shot. x, y and z arrive as strings and form the shot vector. The
    /// optional w is stored as the wind for GetWindValue without changing gravity. h, also a
    /// string, sets the fill amount on whichever character is not local.
    /// </summary>
    public void PLAY(JSONObject playData)
    {
        Vector3 v = new Vector3(float.Parse(playData["x"].str), float.Parse(playData["y"].str), float.Parse(playData["z"].str));
        PlayOpponent(v);

        if (playData["w"] != null && !playData["w"].IsNull)
        {
            SetWindValue((int)playData["w"].n);
            Debug.Log("get wind" + m_setWind);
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
    /// The opponent reporting game over counts as a local win.
    /// </summary>
    public void GAMEOVER()
    {
        ShowGameOver(true);
    }

    /// <summary>
    /// "YES" marks the opponent's request and checks whether this side already asked. Any other
    /// value shows the opponent as gone, but only on the result panel.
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
        int index = int.Parse(value);
    }

    /// <summary>
    /// Applies the opponent's READY: the item count is cleared and rebuilt, and each flag is set on
    /// the character that is not local. A flag that is sent as null counts as not chosen. Item 2
    /// also calls SetPowerPar. WaitReady then checks whether this side is ready too.
    /// </summary>
    public void READY(JSONObject other, string value)
    {
        if (value == "YES")
        {
            m_opSelectItemCount = 0;
            m_isOpReady = true;
            m_multiStart.m_opSide.ShowImageReady(true);
            bool item1 = false;
            if (!other["selectItem1"].IsNull)
            {
                item1 = other["selectItem1"].b;
            }
            if (item1)
            {
                m_opSelectItemCount++;
            }
            if (!m_leftCharacter.isMyCharacter)
            {
                m_leftCharacter.SetItem1(item1);
            }
            else
            {
                m_rightCharacter.SetItem1(item1);
            }
            bool item2 = false;
            if (!other["selectItem2"].IsNull)
            {
                item2 = other["selectItem2"].b;
            }
            if (item2)
            {
                m_opSelectItemCount++;
            }
            if (!m_leftCharacter.isMyCharacter)
            {
                m_leftCharacter.SetItem2(item2);
                m_leftCharacter.SetPowerPar(item2);
            }
            else
            {
                m_rightCharacter.SetItem2(item2);
                m_rightCharacter.SetPowerPar(item2);
            }
            bool item3 = false;
            if (!other["selectItem3"].IsNull)
            {
                item3 = other["selectItem3"].b;
            }
            if (item3)
            {
                m_opSelectItemCount++;
            }
            if (!m_leftCharacter.isMyCharacter)
            {
                m_leftCharacter.SetItem3(item3);
            }
            else
            {
                m_rightCharacter.SetItem3(item3);
            }
            WaitReady();
        }
    }

    /// <summary>
    /// Handles the opponent's profile. The guards run in this order: no CONNECTED yet, a null
    /// payload, a profile already applied, and equal numbers. After them the shared stage settings
    /// are chosen, the stage is loaded and placed, both characters are dressed, and the start
    /// countdown begins.
    /// </summary>
    public void OPPROFILE(JSONObject other, string value)
    {
        // Dropped until a CONNECTED has set the opponent's map count; the repeating CONNECTED
        // exchange brings more profiles.
        if(m_opMapCount == 0)
        {
            return;
        }
        // With no OtherValue, the loop is stopped and the search restarts.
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
        Debug.Log("[holeinone]Get Op Data");
        int opMyNum = (int)other["myNum"].n;
        Debug.Log("[holeinone]my num " + m_myNum);
        Debug.Log("[holeinone]get num " + opMyNum);
        // On a tie, this side rolls a new number and waits for the next profile, which its next
        // CONNECTED will bring.
        if (m_myNum == opMyNum)
        {
            m_myNum = UnityEngine.Random.Range(0, 1000000);
            return;
        }

        Debug.Log("[holeinone]op map count " + m_opMapCount);
        Debug.Log("[holeinone]my map count " + m_maxMapIndex);
        // With equal map counts, the side with the larger number supplies every setting. Example:
        // this side has 500 and the opponent 800. Here 500 < 800, so this side takes the
        // opponent's values, while the opponent keeps its own, and both end up the same. A missing
        // field falls back to this side's value.
        if (m_maxMapIndex == m_opMapCount)
        {
            Debug.Log("[holeinone]map count same");
            if (!other["mapNum"].IsNull)
            {
                Debug.Log("[holeinone]my map " + m_sendMapNum);
                var opMapNum = (int)other["mapNum"].n;
                if (m_myNum < opMyNum)
                {
                    m_mapNum = opMapNum;
                }
                else
                {
                    m_mapNum = m_sendMapNum;
                }
                Debug.Log("[holeinone]get map " + opMapNum);
            }
            else
            {
                m_mapNum = m_sendMapNum;
            }
            if (!other["animIndex"].IsNull)
            {
                Debug.Log("[holeinone]my anim index " + m_sendAnimIndex);
                var opSendAnimIndex = (int)other["animIndex"].n;
                if (m_myNum < opMyNum)
                {
                    m_stageAnimIndex = opSendAnimIndex;
                }
                else
                {
                    m_stageAnimIndex = m_sendAnimIndex;
                }
                Debug.Log("[holeinone]get anim index " + opSendAnimIndex);
            }
            else
            {
                m_stageAnimIndex = m_sendAnimIndex;
            }
            if (!other["animReverse"].IsNull)
            {
                Debug.Log("[holeinone]my reverse " + m_sendAnimReverse);
                bool opAnimReverse = other["animReverse"].b;
                if (m_myNum < opMyNum)
                {
                    m_animReverse = opAnimReverse;
                }
                else
                {
                    m_animReverse = m_sendAnimReverse;
                }
                Debug.Log("[holeinone]get reverse " + opAnimReverse);
            }
            else
            {
                m_animReverse = m_sendAnimReverse;
            }
            if (!other["windValue"].IsNull)
            {
                Debug.Log("[holeinone]my wind " + m_sendWindValue);
                var opSetWind = (int)other["windValue"].n;
                if (m_myNum < opMyNum)
                {
                    m_setWind = opSetWind;
                }
                else
                {
                    m_setWind = m_sendWindValue;
                }
                Debug.Log("[holeinone]get wind " + opSetWind);
            }
            else
            {
                m_setWind = m_sendWindValue;
            }

        }
        else
        {
            // With different map counts, SendProfile lets only the side with fewer maps send
            // proposals. So the opponent's values are taken when present, and this side's own
            // values are used otherwise.
            Debug.Log("[holeinone]map count diff");

            Debug.Log("[holeinone]my map " + m_sendMapNum);
            if (!other["mapNum"].IsNull)
            {
                m_mapNum = (int)other["mapNum"].n;
                Debug.Log("[holeinone]get map " + m_mapNum);
            }
            else
            {
                m_mapNum = m_sendMapNum;
            }

            Debug.Log("[holeinone]my anim index " + m_sendAnimIndex);
            if (!other["animIndex"].IsNull)
            {
                m_stageAnimIndex = (int)other["animIndex"].n;
                Debug.Log("[holeinone]get anim index " + m_stageAnimIndex);
            }
            else
            {
                m_stageAnimIndex = m_sendAnimIndex;
            }

            Debug.Log("[holeinone]my reverse " + m_sendAnimReverse);
            if (!other["animReverse"].IsNull)
            {
                m_animReverse = other["animReverse"].b;
                Debug.Log("[holeinone]get reverse " + m_animReverse);
            }
            else
            {
                m_animReverse = m_sendAnimReverse;
            }

            Debug.Log("[holeinone]my wind " + m_sendWindValue);
            if (!other["windValue"].IsNull)
            {
                m_setWind = (int)other["windValue"].n;
                Debug.Log("[holeinone]get wind " + m_setWind);
            }
            else
            {
                m_setWind = m_sendWindValue;
            }
        }

        if (m_loadStage != null)
        {
            // Destroyed immediately, not at the end of the frame, so the previous stage is gone
            // before the new one is created.
            DestroyImmediate(m_loadStage);
        }

        // Map 3 loads "Prefab/Multi_map/Multi_map_003".
        Debug.Log(string.Format("[holeinone]Prefab/Multi_map/Multi_map_{0:000}", m_mapNum));
        GameObject readyStage = Resources.Load(string.Format("Prefab/Multi_map/Multi_map_{0:000}", m_mapNum), typeof(GameObject)) as GameObject;
        // If the prefab is missing, the loop is stopped and the search restarts.
        if (readyStage == null)
        {
            m_isGetOpponentData = true;
            FindPlayer();
            return;
        }
        m_loadStage = Instantiate<GameObject>(readyStage);
        if(m_loadStage != null)
        {
            // Each shooter point is optional. When it is present, the character's parent moves
            // there.
            if(m_loadStage.GetComponent<MultiSceneManager>().m_shooterL != null)
            {
                m_leftCharacter.transform.parent.position = m_loadStage.GetComponent<MultiSceneManager>().m_shooterL.position;
            }
            if (m_loadStage.GetComponent<MultiSceneManager>().m_shooterR != null)
            {
                m_rightCharacter.transform.parent.position = m_loadStage.GetComponent<MultiSceneManager>().m_shooterR.position;
            }
        }
        // Applies the agreed wind to gravity and to the new stage.
        SetWind(m_setWind);

        // The larger number moves first. The numbers cannot be equal here, because that case
        // returned earlier.
        bool isMyFirst = (m_myNum > opMyNum);
        InitCharacter(isMyFirst);

        // Record and rank fields are optional, and earlier values stay when a field is sent as
        // null.
        if (!other["winCount"].IsNull)
        {
            m_opData.m_win = (int)other["winCount"].n;
        }
        if (!other["loseCount"].IsNull)
        {
            m_opData.m_lose = (int)other["loseCount"].n;
        }
        if (!other["pvpRank"].IsNull)
        {
            m_opData.m_pvpRank = (int)other["pvpRank"].n;
        }
        if (!other["pvpPercent"].IsNull)
        {
            m_opData.m_pvpPercent = (int)other["pvpPercent"].n;
        }

        int opBodyIndex = (int)other["bodyIndex"].n;
        int opHeadIndex = (int)other["headIndex"].n;
        int opStickIndex = (int)other["stickIndex"].n;
        int opStickLevel = (int)other["stickLevel"].n;
        // A stick level of 0 is raised to 1, the same default SendProfile uses.
        if(opStickLevel == 0)
        {
            opStickLevel = 1;
        }
        float opBodyPosy = other["bodyPosy"].f;
        string opCountryCode = other["countryCode"].str;

        m_opData.m_id = value;
        m_opData.m_headIndex = opHeadIndex;
        m_opData.m_flag = opCountryCode;

        Static.SaveUserData();

        Debug.Log("[holeinone]op body y " + opBodyPosy);
        // The character marked isMyCharacter gets the saved local cosmetics and the other gets the
        // opponent's. The two branches mirror each other, and if neither character is marked
        // local, neither is dressed.
        if (m_leftCharacter.isMyCharacter)
        {
            m_leftCharacter.SetCharacterHead(Static.s_headIndex, Static.s_curCharacterPosY);
            m_leftCharacter.SetCharacterBody(Static.s_bodyIndex, Static.s_curCharacterPosY);

            int stickIndex = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
            int stickLevel = 1;
            if(stickIndex >= 0)
            {
                stickLevel = Static.s_itemStick[stickIndex].m_level;
            }
            m_leftCharacter.SetCharacterStick(Static.s_stickIndex, stickLevel);
            m_leftCharacter.SetHeadImage(Static.s_headIndex);
            m_leftCharacter.SetFlagImage(m_myData.m_flag);

            // plus line
            int plusLine = 0;
            // Example: equipped owned items at levels 2, 1 and 3 give 6. An equipped item that is
            // not found among owned items adds nothing.
            int headIndex = Static.s_itemHead.FindIndex(x => x.m_index == Static.s_headIndex);
            if (headIndex >= 0)
            {
                plusLine += Static.s_itemHead[headIndex].m_level;
            }
            int bodyIndex = Static.s_itemBody.FindIndex(x => x.m_index == Static.s_bodyIndex);
            if (bodyIndex >= 0)
            {
                plusLine += Static.s_itemBody[bodyIndex].m_level;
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

            int stickIndex = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
            int stickLevel = 1;
            if (stickIndex >= 0)
            {
                stickLevel = Static.s_itemStick[stickIndex].m_level;
            }
            m_rightCharacter.SetCharacterStick(Static.s_stickIndex, stickLevel);
            m_rightCharacter.SetHeadImage(Static.s_headIndex);
            m_rightCharacter.SetFlagImage(m_myData.m_flag);

            // plus line
            int plusLine = 0;
            int headIndex = Static.s_itemHead.FindIndex(x => x.m_index == Static.s_headIndex);
            if (headIndex >= 0)
            {
                plusLine += Static.s_itemHead[headIndex].m_level;
            }
            int bodyIndex = Static.s_itemBody.FindIndex(x => x.m_index == Static.s_bodyIndex);
            if (bodyIndex >= 0)
            {
                plusLine += Static.s_itemBody[bodyIndex].m_level;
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

        // Both characters are reset the same way, whichever side is local.
        m_leftCharacter.SetInitAnimation();
        m_rightCharacter.SetInitAnimation();

        m_leftCharacter.SetBallColor();
        m_rightCharacter.SetBallColor();

        m_leftCharacter.InitItems();
        m_rightCharacter.InitItems();

        // Clears only the item flags. m_usedCoin and m_rewardCoin keep their values.
        OnInitSelectItem();

        // On a rematch the result panel is still open, so the start panel replaces it only after
        // the result panel's closing animation.
        if (m_multiResult != null && m_panelResult.activeSelf)
        {

            m_multiResult.GetComponent<AnimatorCallback>().Play("Multi_UiResult end", () =>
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

                // The label counts down whole seconds beside a 30-second linear fill. Each time
                // the summed frame time reaches 1 s, the label drops by one and the sum goes back
                // to 0, dropping the overshoot, so the label can fall behind the fill. When the
                // fill ends, the label is forced to 0 and SendReady acts for the player.
                int timer = 30;
                float dtSum = 0f;
                m_multiStart.m_imageTimer.DOKill();
                m_multiStart.m_imageTimer.fillAmount = 0;
                m_multiStart.m_textTimer.text = "30";

                m_multiStart.m_imageTimer.DOFillAmount(1, 30).SetEase(Ease.Linear).OnUpdate(() =>
                {
                    dtSum += Time.deltaTime;
                    if (dtSum >= 1.0f)
                    {
                        timer--;
                        dtSum = 0;
                        m_multiStart.m_textTimer.text = timer.ToString();
                    }

                }).OnComplete(() =>
                {
                    m_multiStart.m_textTimer.text = "0";
                    SendReady();
                });
            });
        }
        else if(m_multiStart != null && m_panelStart.activeSelf)
        {
            m_multiStart.m_opSide.SetTextId(m_opData.m_id);
            m_multiStart.m_opSide.SetImageHead(m_opData.m_headIndex);
            m_multiStart.m_opSide.SetImageFlag(m_opData.m_flag);
            m_multiStart.m_opSide.SetImageGrade(m_opData.m_pvpRank, m_opData.m_pvpPercent);
            m_multiStart.m_opSide.SetTextWin(m_opData.m_win);
            m_multiStart.m_opSide.SetTextLose(m_opData.m_lose);

            m_multiStart.m_opSide.ShowImageFinding(false);
            m_multiStart.m_opSide.ShowImageReady(false);
            m_multiStart.m_mySide.ShowImageReady(false);

            m_multiStart.OnFoundOpponent();

            int timer = 30;
            float dtSum = 0f;
            m_multiStart.m_imageTimer.DOKill();
            m_multiStart.m_imageTimer.fillAmount = 0;
            m_multiStart.m_textTimer.text = "30";

            m_multiStart.m_imageTimer.DOFillAmount(1, 30).SetEase(Ease.Linear).OnUpdate(() =>
            {
                dtSum += Time.deltaTime;
                if(dtSum >= 1.0f)
                {
                    timer--;
                    dtSum = 0;
                    m_multiStart.m_textTimer.text = timer.ToString();
                }

            }).OnComplete(() =>
            {
                m_multiStart.m_textTimer.text = "0";
                SendReady();
            });
        }
        // Setting this also ends the CONNECTED loop.
        m_isGetOpponentData = true;
    }

    public void WaitConnect()
    {
        SendProfile();
    }

    /// <summary>
    /// Runs once per request. It rolls a fresh number and fresh stage proposals, so the rematch can
    /// land on a new stage. It checks for a match before sending the request, so if the opponent
    /// already asked, the profile exchange starts at once.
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
        NearByPlay.Instance.OnSendRematchMessageAll();
    }

    /// <summary>
    /// Clears both requests, tells the opponent, and reloads the search scene.
    /// </summary>
    public void SendRematchNO()
    {
        m_isOpRematch = false;
        m_isMyRematch = false;
        NearByPlay.Instance.OnSendNORematchMessageAll();
        OnGoToMap();
    }

    /// <summary>
    /// Guarded by its own flag, separate from m_isGoToMap, so repeated calls on this instance load
    /// the scene once.
    /// </summary>
    public void FindPlayer()
    {
        if (m_isFindPlayer)
        {
            return;
        }
        m_isFindPlayer = true;
        OnDisconnect();
        SceneManager.LoadScene("NearbyScene");
    }


    /// <summary>
    /// SendProfile alone restarts setup. OPPROFILE accepts it because WaitReady cleared
    /// m_isGetOpponentData when the previous match began.
    /// </summary>
    void WaitRematch()
    {
        if (m_isOpRematch && m_isMyRematch)
        {
            Debug.Log("wait rematch");
            SendProfile();
            m_isMyRematch = false;
            m_isOpRematch = false;
        }
    }

    void ShowStartPanel()
    {
        if(m_multiStart != null && m_panelStart.activeSelf)
        {
            m_multiStart.m_mySide.SetTextId(m_myData.m_id);
            m_multiStart.m_mySide.SetTextGold(Static.s_goldCount);
        }
    }

    /// <summary>
    /// Charges a 100-gold entry fee to the pending total. If the player cannot afford it, the shop
    /// opens and nothing is sent. Example: 250 gold with one item gives m_usedCoin -100; 250 - 100
    /// = 150 passes, m_usedCoin becomes -200, and 50 is shown. It then sends READY with the three
    /// item choices and checks whether the opponent is ready too.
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
        else
        {
            m_usedCoin -= 100;
            m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);
        }
        m_isMyReady = true;

        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("MessageType", "READY");
        json.AddField("Value", "YES");
        JSONObject other = new JSONObject(JSONObject.Type.OBJECT);
        other.AddField("selectItem1", m_selectItem1);
        other.AddField("selectItem2", m_selectItem2);
        other.AddField("selectItem3", m_selectItem3);
        json.AddField("OtherValue", other);
        NearByPlay.Instance.OnSendMessageToAll(true, Encoding.UTF8.GetBytes(json.Print(false)));

        if (m_multiStart != null && m_panelStart.activeSelf)
        {
            m_multiStart.m_mySide.ShowImageReady(true);
            m_multiStart.OnReady();
        }
        WaitReady();
    }

    /// <summary>
    /// Both flags are cleared before the animations run. The rest happens only while the start
    /// panel is visible: the chosen map is shown, then after "Multi Ui Start2" the pending gold
    /// change is saved, the left character's timer starts, and m_isGetOpponentData is cleared so a
    /// later profile can be accepted.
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
                m_multiStart.SetChoiceMap(m_mapNum, () =>
                {
                    m_multiStart.m_textDescript.gameObject.SetActive(false);
                    m_multiStart.m_choiceMap.SetActive(false);

                    m_multiStart.GetComponent<AnimatorCallback>().Play("Multi Ui Start2", () =>
                    {
                        m_isGetOpponentData = false;
                        m_loadStage.GetComponent<AudioSource>().Play();
                        Static.s_goldCount += m_usedCoin;
                        Static.SaveUserData();
                        m_usedCoin = 0;
                        m_leftCharacter.StartTimer();

                        m_panelStart.SetActive(false);
                    });
                });
            }
        }
    }

    /// <summary>
    /// value says whether the local side moves first. It sets the turn markers and the waiting
    /// flag, which is set only for the side that moves second. Both characters reset their health
    /// and state; the left one is marked as the first turn and gets SetTurn(value), the right one
    /// SetTurn(!value).
    /// </summary>
    void InitCharacter(bool value)
    {
        MultiStatic.s_isWaitingMessage = !value;
        // left first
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

    public void SetWindValue(int windValue)
    {
        m_setWind = windValue;
    }

    public int GetWindValue()
    {
        return m_setWind;
    }

    /// <summary>
    /// Needs at least three animation names. It plays the current one, with "_R" added when
    /// reversed, then steps back and forth over 0 to 2. Starting at 0 forward, the calls play 0, 1,
    /// 2, 2_R, 1_R, 0_R, then 0 again, because the index is clamped and the direction flips at each
    /// end.
    /// </summary>
    public void SetMapAnimation()
    {
        if (m_loadStage != null && m_loadStage.GetComponent<MultiSceneManager>().m_animationName.Length >= 3)
        {
            var animName = m_loadStage.GetComponent<MultiSceneManager>().m_animationName[m_stageAnimIndex];
            if (m_animReverse)
            {
                m_loadStage.GetComponent<AnimatorCallback>().Play(animName + "_R", () =>
                {

                });
            }
            else
            {
                m_loadStage.GetComponent<AnimatorCallback>().Play(animName, () =>
                {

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
    /// Resets both timers and starts the right one when isFirst is true, otherwise the left one.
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
    /// Plays the opponent's shot from whichever character is not local. While it flies, only the
    /// local character's collider is on. When the shot ends and the local character is not game
    /// over, the turn passes here: waiting clears, the markers swap and the colliders swap back.
    /// </summary>
    void PlayOpponent(Vector3 pos)
    {
        if (!m_leftCharacter.isMyCharacter)
        {
            m_rightCharacter.SetCollider(true);
            m_leftCharacter.SetCollider(false);
            m_leftCharacter.ShotWithDir(pos, () =>
            {
                if(!m_rightCharacter.isGameOver)
                {
                    MultiStatic.s_isWaitingMessage = false;
                    m_opTurn.SetActive(false);
                    m_myTurn.SetActive(true);
                    m_leftCharacter.SetCollider(true);
                    m_rightCharacter.SetCollider(false);
                }
            });
        }
        else if (!m_rightCharacter.isMyCharacter)
        {
            m_leftCharacter.SetCollider(true);
            m_rightCharacter.SetCollider(false);
            m_rightCharacter.ShotWithDir(pos, () =>
            {
                if (!m_leftCharacter.isGameOver)
                {
                    MultiStatic.s_isWaitingMessage = false;
                    m_opTurn.SetActive(false);
                    m_myTurn.SetActive(true);
                    m_leftCharacter.SetCollider(false);
                    m_rightCharacter.SetCollider(true);
                }
            });
        }
    }

    public void OnInitSelectItem()
    {
        m_selectItem1 = false;
        m_selectItem2 = false;
        m_selectItem3 = false;
    }

    /// <summary>
    /// Turning an item on moves 100 into pending spending and adds 100 to the win payout; turning
    /// it off undoes this only if it was selected. The local character's item state follows isOn in
    /// every path except a refused purchase.
    /// </summary>
    public void OnSelectedItem1(bool isOn)
    {
        if (isOn)
        {
            // Example: with 150 gold and -100 pending, 150 - 100 = 50 is below 100, so the toggle
            // is switched back off, the shop opens, and the method returns.
            if (Static.s_goldCount + m_usedCoin < 100)
            {
                m_panelStart.GetComponent<MultiStartPanel>().m_item1.isOn = false;
                m_popShop.Show();
                return;
            }
            else
            {
                m_usedCoin -= 100;
                m_rewardCoin += 100;
                m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
                m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);
                Static.SaveUserData();
                m_selectItem1 = isOn;
            }
        }
        else
        {
            if (m_selectItem1)
            {
                m_usedCoin += 100;
                m_rewardCoin -= 100;
                m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
                m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);
                Static.SaveUserData();
                m_selectItem1 = isOn;
            }
        }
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
    /// Same gold and payout rules as item 1. Item 2 also calls SetPowerPar on the local character.
    /// </summary>
    public void OnSelectedItem2(bool isOn)
    {
        if (isOn)
        {
            if (Static.s_goldCount + m_usedCoin < 100)
            {
                m_panelStart.GetComponent<MultiStartPanel>().m_item2.isOn = false;
                m_popShop.Show();
                return;
            }
            else
            {
                m_usedCoin -= 100;
                m_rewardCoin += 100;
                m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
                m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);
                Static.SaveUserData();
                m_selectItem2 = isOn;
            }
        }
        else
        {
            if (m_selectItem2)
            {
                m_usedCoin += 100;
                m_rewardCoin -= 100;
                m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
                m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);
                Static.SaveUserData();
                m_selectItem2 = isOn;
            }
        }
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
    /// Same gold and payout rules as item 1, applied to the third item.
    /// </summary>
    public void OnSelectedItem3(bool isOn)
    {
        if (isOn)
        {
            if (Static.s_goldCount + m_usedCoin < 100)
            {
                m_panelStart.GetComponent<MultiStartPanel>().m_item3.isOn = false;
                m_popShop.Show();
                return;
            }
            else
            {
                m_usedCoin -= 100;
                m_rewardCoin += 100;
                m_textRewardCoin.text = string.Format("+{0:N0}", m_rewardCoin);
                m_multiStart.m_mySide.SetTextGold(Static.s_goldCount + m_usedCoin);
                Static.SaveUserData();
                m_selectItem3 = isOn;
            }
        }
        else
        {
            if (m_selectItem3)
            {
                m_usedCoin += 100;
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
