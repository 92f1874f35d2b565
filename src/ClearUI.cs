/*
 * Drives the stage-clear dialog: it fills the level and gold texts, offers a reward video that
 * grants the cleared gold a second time, and routes the Restart, NextStage and MoveTitle buttons.
 * Each of those three first handles interstitial ads, then pauses the stage and hides the dialog.
 * It then either shows one follow-up popup (review, infinite or pvp, checked in that order) whose
 * buttons carry on with the action, or carries on at once. The amount given to SetGoldText is kept
 * in m_goldCount and read later by GetDoubleCoin, so SetGoldText has to run before the double
 * offer is used.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class ClearUI : DialogUI
{
    public Text m_textLevel;
    public Text m_textGold;
    public Text m_textDoubleGold;

    /// <summary>
    /// Format strings passed to string.Format, with the level or the gold amount as the single
    /// argument.
    /// </summary>
    public string m_stringLevel;
    public string m_stringGold;

    public GameObject[] m_medals;

    public GameObject m_buttonDouble;
    public GameObject m_popDouble;
    public GameObject m_doubleAction;

    /// <summary>
    /// Gold earned on this clear, set by SetGoldText. GetDoubleCoin adds it to the saved total once
    /// more, and the popup shows it doubled.
    /// </summary>
    int m_goldCount;

    public void SetLevelText(int level)
    {
        if (m_textLevel)
        {
            m_textLevel.text = string.Format(m_stringLevel, level);
        }
    }

    /// <summary>
    /// Float overload of the same formatting. How the fraction appears depends on m_stringLevel.
    /// </summary>
    public void SetLevelText(float level)
    {
        if (m_textLevel)
        {
            m_textLevel.text = string.Format(m_stringLevel, level);
        }
    }

    public void SetGoldText(int goldCount)
    {
        m_goldCount = goldCount;
        if (m_textGold)
        {
            m_textGold.text = string.Format(m_stringGold, goldCount);
        }
        // A zero or negative amount hides the double button, so no reward video can be requested
        // for nothing.
        if (goldCount > 0)
        {
            if (m_buttonDouble)
            {
                m_buttonDouble.SetActive(true);
            }
        }
        else
        {
            if (m_buttonDouble)
            {
                m_buttonDouble.SetActive(false);
            }
        }

        if (m_popDouble)
        {
            // Popup preview: for 1250 gold the texts read 1,250 and 2,500 with the N0 format, and
            // the group separator follows the current culture.
            m_popDouble.GetComponent<PopDouble>().m_textOriginGold.text = m_goldCount.ToString("N0");
            m_popDouble.GetComponent<PopDouble>().m_textDoubleGold.text = (m_goldCount + m_goldCount).ToString("N0");
            // Listeners are cleared before adding, so calling SetGoldText again on a reused dialog
            // leaves a single handler and plays one video per tap.
            m_popDouble.GetComponent<PopDouble>().m_btnAds.onClick.RemoveAllListeners();
            m_popDouble.GetComponent<PopDouble>().m_btnAds.onClick.AddListener(delegate ()
            {
                // The double button itself is passed as sender, so it is hidden once the reward is
                // granted.
                GetDoubleCoin(m_buttonDouble.gameObject);
            });
        }
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Unless ads are removed, each call adds one play, and every fifth play shows an interstitial
    /// and records the time in s_playTime. With s_playCount at 9, this call makes it 10 and an ad
    /// appears.
    /// </summary>
    public void Restart()
    {
        if(!Static.s_isNoAds)
        {
            Static.s_playCount++;
            if (Static.s_playCount % 5 == 0)
            {
                Static.s_playTime = Static.NowTime();
                InterstitialExitAds.Instance.Show();
            }
        }

        // If either manager is missing, nothing happens after the ad step. Otherwise the stage is
        // paused and the dialog hidden before any popup or restart.
        if (StageManager.Instance != null && GameManager.Instance != null)
        {
            StageManager.Instance.m_isPause = true;
            Hide();

            // Popups are keyed on the one-based stage number selectedStage + 1, and at most one is
            // shown. The review popup wins over infinite, which wins over pvp.
            if (Static.IsShowReviewPop1(GameManager.Instance.selectedStage + 1) || Static.IsShowReviewPop2(GameManager.Instance.selectedStage + 1))
            {
                StageManager.Instance.ui.ratePop.SetButtonEvent(delegate ()
                {
                    // Both review buttons restart the stage. Only the first also calls
                    // SetIsRatedPop, after the restart.
                    StageManager.Instance.Restart();
                    Static.SetIsRatedPop();
                }, delegate ()
                {
                    StageManager.Instance.Restart();
                });
                StageManager.Instance.ui.ratePop.gameObject.SetActive(true);
            }
            else if (Static.IsShowInfinitePop(GameManager.Instance.selectedStage + 1))
            {
                // The first button of the infinite and pvp popups sets a finger flag and leaves
                // for the title. The second button just continues with the restart.
                StageManager.Instance.ui.infinitePop.SetButtonEvent(delegate ()
                {
                    Static.s_isShowInfFinger = true;
                    StageManager.Instance.GoToMain(delegate () {
                        GameManager.Instance.MoveTitle();
                    });
                }, delegate ()
                {
                    StageManager.Instance.Restart();
                });
                StageManager.Instance.ui.infinitePop.gameObject.SetActive(true);
            }
            else if (Static.IsShowPvpPop(GameManager.Instance.selectedStage + 1))
            {
                StageManager.Instance.ui.pvpPop.SetButtonEvent(delegate ()
                {
                    Static.s_isShowPvpFinger = true;
                    StageManager.Instance.GoToMain(delegate () {
                        GameManager.Instance.MoveTitle();
                    });
                }, delegate ()
                {
                    StageManager.Instance.Restart();
                });
                StageManager.Instance.ui.pvpPop.gameObject.SetActive(true);
            }
            else
            {
                StageManager.Instance.Restart();
            }
        }
    }

    /// <summary>
    /// Same ad counting and popup order as Restart, with StageManager.NextStage as the action the
    /// popups lead back to.
    /// </summary>
    public void NextStage()
    {
        if (!Static.s_isNoAds)
        {
            Static.s_playCount++;
            if (Static.s_playCount % 5 == 0)
            {
                Static.s_playTime = Static.NowTime();
                InterstitialExitAds.Instance.Show();
            }
        }

        if (StageManager.Instance != null && GameManager.Instance != null)
        {
            StageManager.Instance.m_isPause = true;
            Hide();

            if (Static.IsShowReviewPop1(GameManager.Instance.selectedStage + 1) || Static.IsShowReviewPop2(GameManager.Instance.selectedStage + 1))
            {
                StageManager.Instance.ui.ratePop.SetButtonEvent(delegate ()
                {
                    StageManager.Instance.NextStage();
                    Static.SetIsRatedPop();
                }, delegate ()
                {
                    StageManager.Instance.NextStage();
                });
                StageManager.Instance.ui.ratePop.gameObject.SetActive(true);
            }
            else if (Static.IsShowInfinitePop(GameManager.Instance.selectedStage + 1))
            {
                StageManager.Instance.ui.infinitePop.SetButtonEvent(delegate ()
                {
                    Static.s_isShowInfFinger = true;
                    StageManager.Instance.GoToMain(delegate () {
                        GameManager.Instance.MoveTitle();
                    });
                }, delegate ()
                {
                    StageManager.Instance.NextStage();
                });
                StageManager.Instance.ui.infinitePop.gameObject.SetActive(true);
            }
            else if (Static.IsShowPvpPop(GameManager.Instance.selectedStage + 1))
            {
                StageManager.Instance.ui.pvpPop.SetButtonEvent(delegate ()
                {
                    Static.s_isShowPvpFinger = true;
                    StageManager.Instance.GoToMain(delegate () {
                        GameManager.Instance.MoveTitle();
                    });
                }, delegate ()
                {
                    StageManager.Instance.NextStage();
                });
                StageManager.Instance.ui.pvpPop.gameObject.SetActive(true);
            }
            else
            {
                StageManager.Instance.NextStage();
            }
        }
    }

    /// <summary>
    /// Unlike Restart and NextStage, leaving for the title shows an interstitial every time ads are
    /// on and does not advance s_playCount.
    /// </summary>
    public void MoveTitle()
    {
        if (!Static.s_isNoAds)
        {
            Static.s_playTime = Static.NowTime();
            InterstitialExitAds.Instance.Show();
        }

        if (StageManager.Instance != null && GameManager.Instance != null)
        {
            StageManager.Instance.m_isPause = true;
            Hide();
            if (Static.IsShowReviewPop1(GameManager.Instance.selectedStage + 1) || Static.IsShowReviewPop2(GameManager.Instance.selectedStage + 1))
            {
                // Every branch ends in GoToMain with GameManager.MoveTitle as its callback, so the
                // title move is handed to GoToMain rather than called directly.
                StageManager.Instance.ui.ratePop.SetButtonEvent(delegate ()
                {
                    Static.SetIsRatedPop();
                    StageManager.Instance.GoToMain(delegate () {
                        GameManager.Instance.MoveTitle();
                    });
                }, delegate ()
                {
                    StageManager.Instance.GoToMain(delegate ()
                    {
                        GameManager.Instance.MoveTitle();
                    });
                });
                StageManager.Instance.ui.ratePop.gameObject.SetActive(true);
            }
            else if (Static.IsShowInfinitePop(GameManager.Instance.selectedStage + 1))
            {
                StageManager.Instance.ui.infinitePop.SetButtonEvent(delegate ()
                {
                    Static.s_isShowInfFinger = true;
                    StageManager.Instance.GoToMain(delegate () {
                        GameManager.Instance.MoveTitle();
                    });
                }, delegate ()
                {
                    StageManager.Instance.GoToMain(delegate ()
                    {
                        GameManager.Instance.MoveTitle();
                    });
                });
                StageManager.Instance.ui.infinitePop.gameObject.SetActive(true);
            }
            else if (Static.IsShowPvpPop(GameManager.Instance.selectedStage + 1))
            {
                StageManager.Instance.ui.pvpPop.SetButtonEvent(delegate ()
                {
                    Static.s_isShowPvpFinger = true;
                    StageManager.Instance.GoToMain(delegate () {
                        GameManager.Instance.MoveTitle();
                    });
                }, delegate ()
                {
                    StageManager.Instance.GoToMain(delegate ()
                    {
                        GameManager.Instance.MoveTitle();
                    });
                });
                StageManager.Instance.ui.pvpPop.gameObject.SetActive(true);
            }
            else
            {
                StageManager.Instance.GoToMain(delegate () {
                    GameManager.Instance.MoveTitle();
                });
            }
        }
    }

    /// <summary>
    /// Captures the given camera at the screen's current resolution and passes that image and
    /// Define._shareText to the native share call.
    /// </summary>
    public void OnShare(Camera camera)
    {
        DGSingleton<DGNative>.Instance.ShareImageNative(Define._shareText, DGSingleton<DGNative>.Instance.Capture(camera, Screen.currentResolution.width, Screen.currentResolution.height));
    }

    /// <summary>
    /// The stage is paused before the video plays. The first delegate is the reward path, and the
    /// second shows ademptyPop.
    /// </summary>
    public void GetDoubleCoin(GameObject sender)
    {
        StageManager.Instance.m_isPause = true;
        DGSingleton<AdMobScript>.Instance.ShowRewardVideo(delegate ()
        {
            if (StageManager.Instance != null && StageManager.Instance.ui.goldText != null)
            {
                // The counter animates over one second from the current total to the total plus
                // m_goldCount. This must read s_goldCount before the addition below, or the
                // animation would start at the new value.
                DGSingleton<DGAnimation>.Instance.AnimateNumberUGUI(StageManager.Instance.ui.goldText, Static.s_goldCount, Static.s_goldCount + m_goldCount, 1f, "N0");
                StageManager.Instance.ui.goldText.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.3f, 10, 1);
            }
            if (m_textDoubleGold)
            {
                // Shows the doubled amount: 300 earned becomes 600, while only 300 more is added
                // to the stored total.
                m_textDoubleGold.text = (m_goldCount + m_goldCount).ToString("N0");
            }
            if (m_doubleAction)
            {
                m_doubleAction.SetActive(true);
            }
            Static.s_goldCount += m_goldCount;
            // Saved right after the addition so the extra gold persists.
            Static.SaveUserData();
            if (m_textGold)
            {
                // The single gold text, the sender button and the popup are hidden, so the offer
                // cannot be claimed again from this dialog.
                m_textGold.gameObject.SetActive(false);
            }
            if (sender)
            {
                sender.SetActive(false);
            }
            if (m_popDouble)
            {
                m_popDouble.gameObject.SetActive(false);
            }
        }
        , delegate ()
        {
            if (StageManager.Instance != null && StageManager.Instance.ui.ademptyPop)
            {
                StageManager.Instance.ui.ademptyPop.gameObject.SetActive(true);
            }
        });

    }
}
