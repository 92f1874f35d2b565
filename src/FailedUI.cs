using UnityEngine;
using DG.Tweening;
using GardatorGames;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// 게임이 실패했을때 출력되는 UI.
/// </summary>
public class FailedUI : DialogUI
{
    /// <summary>
    /// 레벨 텍스트.
    /// </summary>
    public Text m_textLevel;
    /// <summary>
    /// 보통 상황의 일반적인 메세지출력에 사용하는 텍스트.
    /// </summary>
    public Text m_normalDescript;
    /// <summary>
    /// 레벨의 Format Text.
    /// </summary>
    public string m_stringLevel;
    /// <summary>
    /// 홈 버튼.
    /// </summary>
    public GameObject m_buttonHome;
    /// <summary>
    /// 재시도 버튼.
    /// </summary>
    public GameObject m_buttonReplay;
    /// <summary>
    /// 라이프를 회복하기 위한 광고 보기 버튼.
    /// </summary>
    public GameObject m_buttonAds;
    /// <summary>
    /// 라이프를 회복하기 위한 코인 사용 버튼.
    /// </summary>
    public GameObject m_buttonCost;
    /// <summary>
    /// 실패하였을 때의 설명 팝업들. 첫번째는 기본 설명이다.
    /// </summary>
    public GameObject[] m_descFailed;
    /// <summary>
    /// 생명이 없을때 설명으로 띄웠던 팝업의 원본 인덱스.
    /// </summary>
    private int m_originDescIndex = 0, m_goldCount;

    /// <summary>
    /// 레벨 텍스트를 설정.
    /// </summary>
    /// <param name="level">Level.</param>
    public void SetLevelText(int level)
    {
        if (m_textLevel)
        {
            m_textLevel.text = string.Format(m_stringLevel, level);
        }
    }

    /// <summary>
    /// 레벨 텍스트를 설정.
    /// </summary>
    /// <param name="level">Level.</param>
    public void SetLevelText(float level)
    {
        if (m_textLevel)
        {
            m_textLevel.text = string.Format(m_stringLevel, level);
        }
    }

    /// <summary>
    /// 표시할 실패했을 때의 팝업 설명를 설정.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SetDesc(int index)
    {
        // The index is remembered even when out of range, so the reward handlers later hide
        // whichever popup it names.
        m_originDescIndex = index;
        for (int i = 0; i < m_descFailed.Length; i++)
        {
            m_descFailed[i].SetActive(false);
        }

        // An index past the end hides every popup and shows none.
        if (m_descFailed.Length > index)
        {
            m_descFailed[index].SetActive(true);
        }
    }

    /// <summary>
    /// 재시도 버튼의 표시여부 설정.
    /// </summary>
    /// <param name="isVisible">If set to <c>true</c> is visible.</param>
    public void SetVisibleButtonReplay(bool isVisible)
    {
        if (m_buttonReplay)
        {
            m_buttonReplay.SetActive(isVisible);
        }
    }

    /// <summary>
    /// 광고 쇼 버튼의 표시여부 설정.
    /// </summary>
    /// <param name="isVisible">If set to <c>true</c> is visible.</param>
    public void SetVisibleButtonAds(bool isVisible)
    {
        if (m_buttonAds)
        {
            m_buttonAds.SetActive(isVisible);
        }
    }

    /// <summary>
    /// 코인 소비 버튼의 표시여부 설정.
    /// </summary>
    /// <param name="isVisible">If set to <c>true</c> is visible.</param>
    public void SetVisibleButtonCost(bool isVisible)
    {
        if (m_buttonCost)
        {
            m_buttonCost.SetActive(isVisible);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (m_normalDescript)
        {
            // Random.Range with ints excludes the upper bound, so rand is 1 to 4 and the term
            // suffix runs 002 to 005; G_Cheers_001 is never picked.
            int rand = Random.Range(1, 5);
            m_normalDescript.text = LocalizationManager.GetTermTranslation("G_Cheers_" + string.Format("{0:000}", rand + 1));
            // The font is swapped with the text so the current language's glyphs render.
            m_normalDescript.font = LocalizationManager.FindAsset(LocalizationManager.GetTermTranslation("FONT")) as Font;
        }
    }


    /// <summary>
    /// DialogUI 부모의 것을 오버라이드함.
    /// </summary>
    public override void Show()
    {
        base.Show();
    }

    /// <summary>
    /// DialogUI 부모의 것을 오버라이드함.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// 재시도 버튼.
    /// </summary>
    public void Restart()
    {
        if (!Static.s_isNoAds)
        {
            Static.s_playCount++;
            // Every fifth retry shows an interstitial, counted only while ads are enabled; a count
            // of 10 shows one, 11 through 14 do not.
            if ((Static.s_playCount % 5) == 0)
            {
                // Play time is stamped before the ad so the next interval is measured from this
                // showing.
                Static.s_playTime = Static.NowTime();
                InterstitialExitAds.Instance.Show();
            }
        }

        if (StageManager.Instance != null)
        {
            // Pausing before Hide and Restart keeps gameplay from running while the dialog closes.
            StageManager.Instance.m_isPause = true;
            Hide();
            StageManager.Instance.Restart();
        }
    }

    /// <summary>
    /// 타이틀로 이동하는 버튼.
    /// </summary>
    public void MoveTitle()
    {
        // Unlike Restart, leaving for the title shows an interstitial every time ads are enabled.
        if (!Static.s_isNoAds)
        {
            Static.s_playTime = Static.NowTime();
            InterstitialExitAds.Instance.Show();
        }
        if (StageManager.Instance != null)
        {
            StageManager.Instance.m_isPause = true;
            Hide();
            StageManager.Instance.GoToMain(() =>
            {
                if (GameManager.Instance != null)
                {
                    GameManager.Instance.MoveTitle();
                }
            });
        }
    }

    /// <summary>
    /// 코인을 사용하여 게임을 계속 진행하는 버튼.
    /// </summary>
    public void OnUseGoldForContinue()
    {
        if (StageManager.Instance != null)
        {
            StageManager.Instance.m_isPause = true;
            // The dialog closes only if the gold spend succeeded; otherwise it stays open with the
            // game paused.
            if (StageManager.Instance.GoldForContinue())
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// 광고를 보고 라이프를 진행 버튼.
    /// </summary>
    public void OnShowAdsForFullLives()
    {
        StageManager.Instance.m_isPause = true;
        // The first callback runs when the reward is granted, the second when no video is
        // available.
        DGSingleton<AdMobScript>.Instance.ShowRewardVideo(() =>
        {
            if (m_descFailed.Length > 0)
            {
                // m_originDescIndex must be a valid index here; SetDesc does not clamp it.
                m_descFailed[m_originDescIndex].SetActive(false);
            }

            if (LifeTimer.Instance)
            {
                LifeTimer.Instance.OnFullLives(() =>
                {
                    // The default popup is restored only after lives have actually been refilled.
                    SetDesc(0);
                });
            }

            // Once lives are full the only remaining choice is to retry.
            SetVisibleButtonAds(false);
            SetVisibleButtonCost(false);
            SetVisibleButtonReplay(true);
        }, () =>
        {
            if (StageManager.Instance != null)
            {
                StageManager.Instance.ui.ademptyPop.SetActive(true);
            }
        });
    }

    /// <summary>
    /// 코인을 사용하여 라이프 채움돟는 버튼.
    /// </summary>
    /// <param name="needCoin">Need coin.</param>
    public void OnUseCoinForFullLives(int needCoin)
    {
        if (Static.s_goldCount >= needCoin)
        {
            if (StageManager.Instance != null)
            {
                // The counter animates from the old total to the new one before the deduction on
                // the next lines.
                DGAnimation.Instance.AnimateNumberUGUI(StageManager.Instance.ui.goldText, Static.s_goldCount,
                    Static.s_goldCount - needCoin, 1.0f, "N0");
                StageManager.Instance.ui.goldText.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.3f, 10, 1.0f);
            }
            Static.s_goldCount -= needCoin;
            // The check above guarantees gold stays at or above zero; this clamp only matters if
            // needCoin is negative.
            if (Static.s_goldCount < 0)
            {
                Static.s_goldCount = 0;
            }
            // Gold is saved right away so the spend is kept even if the app closes during the
            // refill.
            Static.SaveUserData();
            if (m_descFailed.Length > 0)
            {
                m_descFailed[m_originDescIndex].SetActive(false);
            }

            if (LifeTimer.Instance)
            {
                LifeTimer.Instance.OnFullLives(() =>
                {
                    SetDesc(0);
                });
            }

            SetVisibleButtonAds(false);
            SetVisibleButtonCost(false);
            SetVisibleButtonReplay(true);
        }
        else
        {
            // Too little gold sends the player to the shop and leaves the dialog as it is.
            if (StageManager.Instance != null)
            {
                StageManager.Instance.ShowShop();
            }
        }
    }

}
