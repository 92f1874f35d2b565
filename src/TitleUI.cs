/*
 * Drives the title screen: it fills the gold, best-score and win/lose texts from the saved values
 * in Static and MultiStatic, and consumes the one-shot hint flags. Start then launches two
 * coroutines. One measures the frame rate once per install to decide whether shadows stay on. The
 * other waits two seconds, then pulls the player's ranks from WebManager and raises the local
 * records when the server reports higher ones. The remaining public methods are UI handlers that
 * start game modes, toggle shadows or open leaderboards once the platform reports the user as
 * signed in.
 */
using UnityEngine;
using System.Collections;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System.Collections.Generic;

public class TitleUI : MonoBehaviour
{
    /// <summary>
    /// Set by the first TitleUI to wake; later instances leave it pointing at that first one.
    /// </summary>
    public static TitleUI Instance;
    public ShadowSwitch m_shadowSwitch;
    public Text m_textGold;
    public Text m_textInfiniteBest;
    public Text m_textInfiniteGR;
    public Text m_textPvpGR;
    public Text m_textWin;
    public Text m_textLose;
    public Transform m_medalPivot;
    public GameObject m_guideDot;
    public GameObject m_infiniteGRBg;
    public GameObject m_pvpGRBg;
    public GameObject m_pvpGrade;
    public GameObject m_facebookBtn;
    public GameObject m_facebookGoldText;
    public GameObject m_popupEmptyBall;
    public GameObject m_popupThemeOpen;
    public GameObject m_popupInfiniteRank;
    public GameObject m_popupPvpRank;
    public GameObject m_popupAdEmpty;
    public GameObject m_popupAdCoin;
    public GameObject m_pvpFinger;
    public GameObject m_infFinger;
    public Button m_btnShop;
    public Button m_btnCharacter;
    public Button m_btnGotcha;
    public Button m_btnGotchaInShop;
    public GameObject m_btnPvp;
    public GameObject m_btnInfinite;
    public GameObject m_btnGatchaMaking;
    public GameObject m_cameraCharacter;
    public GameObject m_characterCube;

    /// <summary>
    /// Smoothed frame time used by CheckFPS; it starts at zero and is updated as a running average.
    /// </summary>
    float deltaTime = 0.0f;
    static Action onAuthCallback;
    static Action onNotAuthCallback;
    static Action onFailedAuthCallback;
    static Action onInternetUnavailableCallback;
    static Action<IScore[]> recentMyScoreCallback;

    static Action<bool> loadScoreCallback;
    static Action<bool> showBoardCallback;
    static Action<IScore[]> allUserCallback;

    void Awake()
    {
        // The first instance wins and later ones do not replace it, though they are not destroyed
        // either.
        if (!Instance)
        {
            Instance = this;
        }
    }

    public void SetGotchaBtn()
    {
        m_btnGotcha.GetComponent<CubeGotch>().SetImage();
        m_btnGotchaInShop.GetComponent<CubeGotch>().SetImage();
    }
    public void SetGoldText()
    {
        // The "N0" format adds group separators with no decimals, so 12345 shows as "12,345" in an
        // English culture.
        m_textGold.text = Static.s_goldCount.ToString("N0");
    }

    // Use this for initialization
    void Start()
    {
        if (m_textGold)
        {
            m_textGold.text = Static.s_goldCount.ToString("N0");
        }

        if (m_textInfiniteBest)
        {
            // The stored count is one below the shown best, so a count of 9 displays "10". Zero is
            // shown as "0" rather than "1".
            if (Static.s_infiniteCount > 0)
            {
                m_textInfiniteBest.text = (Static.s_infiniteCount + 1).ToString("N0");
            }
            else
            {
                m_textInfiniteBest.text = "0";
            }
        }

        // The PlayerPrefs value persists, so once it is set to 1 the infinite button is activated
        // on every visit to the title.
        if (PlayerPrefs.GetInt("IsShowInfinitePop", 0) == 1 && m_btnInfinite)
        {
            m_btnInfinite.SetActive(true);
        }

        if (Static.s_isShowInfiniteBtn)
        {
            Static.s_isShowInfiniteBtn = false;
        }

        // The hint-finger flags are cleared after use, so each hint appears only on the next title
        // visit after it is set.
        if (Static.s_isShowInfFinger)
        {
            m_infFinger.SetActive(true);
            Static.s_isShowInfFinger = false;
        }

        if (Static.s_isShowPvpFinger)
        {
            m_pvpFinger.SetActive(true);
            Static.s_isShowPvpFinger = false;
        }

        if (m_textWin)
        {
            m_textWin.text = MultiStatic.s_winCount.ToString();
        }
        if (m_textLose)
        {
            m_textLose.text = MultiStatic.s_loseCount.ToString();
        }

        SetGotchaBtn();

        StartCoroutine(CheckFPS());

        StartCoroutine(GetRank());
    }

    IEnumerator GetRank()
    {
        // The two-second delay gives sign-in time to finish before `authenticated` is read. If the
        // user is still signed out at that point, both rank texts fall to "-".
        yield return new WaitForSeconds(2f);

        if (Social.localUser.authenticated)
        {
            WebManager.Instance.LoadMyRank(
                Social.localUser.id,
                resultArray =>
                {
                    // In this callback, slot 0 is the infinite rank and slot 1 is the server's
                    // best. Slot 2 is the PvP rank, and slots 3 and 4 are wins and losses. Slot 5
                    // is only passed through to GradeImages.
                    if (m_textInfiniteGR)
                    {
                        // A rank of 0 is treated as unranked. In that case the old medal is left
                        // in place and the local best is not compared.
                        if (resultArray[0] == 0)
                        {
                            m_textInfiniteGR.text = "-";
                        }
                        else
                        {
                            // Old medal children are cleared first so a refresh does not stack a
                            // second medal on top.
                            if (m_medalPivot.childCount > 0)
                            {
                                for (int i = m_medalPivot.childCount - 1; i >= 0; i--)
                                {
                                    Destroy(m_medalPivot.GetChild(i).gameObject);
                                }
                            }

                            // Only ranks below 4 get a medal prefab. Rank 2, for example, loads
                            // "Prefab/Infinite Medal_02" through the two-digit format.
                            if (resultArray[0] < 4)
                            {
                                GameObject medalPrefab = Resources.Load(string.Format("Prefab/Infinite Medal_{0:00}", resultArray[0])) as GameObject;
                                GameObject medal = Instantiate(medalPrefab);
                                medal.transform.SetParent(m_medalPivot);
                                medal.transform.localScale = Vector3.one;
                                medal.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
                                medal.GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 54f);
                            }

                            m_textInfiniteGR.text = resultArray[0].ToString("N0");

                            // The server best is stored as count+1 locally. If local count 9 shows
                            // 10 and the server says 12, the count becomes 11 and the text "12".
                            if (Static.s_infiniteCount + 1 < resultArray[1])
                            {
                                Static.s_infiniteCount = resultArray[1] - 1;

                                m_textInfiniteBest.text = (Static.s_infiniteCount + 1).ToString("N0");
                            }
                            // Saves even when nothing changed, whenever the infinite rank is
                            // non-zero.
                            Static.SaveUserData();
                        }
                    }
                    if (m_textPvpGR)
                    {
                        if (resultArray[2] == 0)
                        {
                            m_textPvpGR.text = "-";
                        }
                        else
                        {
                            if (DGSingleton<GradeImages>.Instance != null)
                            {
                                DGSingleton<GradeImages>.Instance.SetPrefab(m_pvpGrade.transform, resultArray[2], resultArray[5], 1f);
                            }

                            m_textPvpGR.text = resultArray[2].ToString("N0");

                            // Only a higher server win count replaces local data, and then the
                            // loss count is taken with it, so wins and losses stay a matching
                            // pair.
                            if (MultiStatic.s_winCount < resultArray[3])
                            {
                                MultiStatic.s_winCount = resultArray[3];
                                MultiStatic.s_loseCount = resultArray[4];
                                MultiStatic.SaveUserData();
                                if (m_textWin)
                                {
                                    m_textWin.text = MultiStatic.s_winCount.ToString();
                                }
                                if (m_textLose)
                                {
                                    m_textLose.text = MultiStatic.s_loseCount.ToString();
                                }
                            }
                        }
                    }
                },
                () =>
                {
                });
        }
        else
        {
            if (m_textInfiniteGR)
            {
                m_textInfiniteGR.text = "-";
            }
            if (m_textPvpGR)
            {
                m_textPvpGR.text = "-";
            }
        }
    }

    IEnumerator CheckFPS()
    {
        // The PlayerPrefs flag makes the measurement run once per install. Later launches skip
        // straight to the final yield.
        if (PlayerPrefs.GetInt("did_check_shadow_frame", 0) == 0)
        {
            float fps = 0.0f;
            float dtSum = 0f;

            // Samples for about two seconds of accumulated frame time, waiting roughly one frame
            // per loop.
            while (dtSum < 2f)
            {
                // An exponential moving average with weight 0.1. At a steady 30 fps the average
                // settles near 1/30 s, so fps reads about 30.
                deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
                fps = 1.0f / deltaTime;
                dtSum += Time.deltaTime;
                yield return new WaitForSeconds(Time.deltaTime);
            }
            // Only the final smoothed reading decides. Below 45 fps shadows are switched off,
            // saved, and the switch visual is updated.
            if (fps < 45f)
            {
                Static.s_isShadow = false;
                Static.SaveUserData();
                m_shadowSwitch.OnSwitch();
            }

            // Set whether or not shadows were turned off, so a single slow measurement is never
            // repeated.
            PlayerPrefs.SetInt("did_check_shadow_frame", 1);
        }

        yield return null;
    }

    public void PlayNormal()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.PlayNormal();
        }
    }

    public void PlayInfinite(Button sender)
    {
        if (GameManager.Instance != null)
        {
            // The pressed button is disabled before starting, so repeated taps cannot start the
            // mode twice. It is left enabled when there is no GameManager.
            sender.enabled = false;
            GameManager.Instance.PlayInfinite();
        }
    }

    public void ShadowOff(bool isOff)
    {
        Static.s_isShadow = isOff;
        m_shadowSwitch.Switch(isOff);
        Static.SaveUserData();
    }

    public void OnShowInfiniteLeaderboard()
    {
        // With no network the handler returns without feedback.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        // The popup is activated only from the success callback, after GameCenterController has
        // filled its rank list. On failure nothing is shown.
        GameCenterController.Instance.GetInfiniteScores(m_popupInfiniteRank.GetComponent<PopRanking>(), m_popupInfiniteRank.GetComponent<PopRanking>().m_rankList,
            () =>
            {
                m_popupInfiniteRank.SetActive(true);
            }
            ,
            () =>
            {
            }
            );
    }

    public void OnShowPvpLeaderboard()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        // Same flow as the infinite board, but with PvP scores feeding the PvP popup.
        GameCenterController.Instance.GetPvpScores(m_popupPvpRank.GetComponent<PopRanking>(), m_popupPvpRank.GetComponent<PopRanking>().m_rankList,
            () =>
            {
                m_popupPvpRank.SetActive(true);
            }
            ,
            () =>
            {
            }
            );
    }

    public void OnLeaderBoard()
    {
        // When already signed in, scores are requested and the native leaderboard UI is opened
        // right away, with the score callback left empty.
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.LoadScores(Define._leaderBoardId,
            (scores) =>
            {
            });
            PlayGamesPlatform.Instance.ShowLeaderboardUI(Define._leaderBoardId);
        }
        else
        {
            // When signed out, Play Games is configured with saved games and activated before any
            // sign-in. Two separate authentication requests follow.
            PlayGamesClientConfiguration clientConfig = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();

            PlayGamesPlatform.InitializeInstance(clientConfig);
            PlayGamesPlatform.DebugLogEnabled = true;

            PlayGamesPlatform.Activate();
            PlayGamesPlatform.Instance.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("Success");
                }
                else
                {
                    Debug.Log("Failed");
                }
            });

            Debug.Log("Social not authenticated");
            // Only this Social sign-in path opens the leaderboard on success. The Play Games
            // callback above only logs its result.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("Authenticated, checking achievements");
                    PlayGamesPlatform.Instance.LoadScores(Define._leaderBoardId,
                    (scores) =>
                    {
                    });
                    PlayGamesPlatform.Instance.ShowLeaderboardUI(Define._leaderBoardId);
                }
                else
                {
                    Debug.Log("Failed to authenticate");
                }
            });
        }
    }
}
