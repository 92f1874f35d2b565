/*
 * Shows a stage popup for one stage index and mode, then acts on the stage that Show last stored.
 * In hard mode the popup also shows a coin price of (index + 1) * 500. OnPlay writes that stage
 * into GameManager and starts the game. OnOpenTheme spends that price to open the theme, or opens
 * the shop when gold is short. Show must run before Play(), OnPlay or OnOpenTheme, since they read
 * the stored index and mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class StagePopupUI : MonoBehaviour
{
    /// <summary>
    /// 팝업을 제어하는 애니 메이터.
    /// </summary>
    public Animator animator;
    public Text m_textLevel;
    public Text m_textNeedCoins;
    public StageSelectUI stageSelectUI;

    /// <summary>
    /// POP up 애니메이션이 켜져 있는지 알 수 있음.
    /// </summary>
    private bool isShow;
    /// <summary>
    /// Set only by Show, and read later by the button handlers.
    /// </summary>
    private int stageIndex;
    private bool isHard;

    /// <summary>
    /// Pop up 애니메이션 이름..
    /// </summary>
    public string showName = "POP_on";
    /// <summary>
    /// Pop down 애니메이션 이름.
    /// </summary>
    public string hideName = "POP_off";

    /// <summary>
    /// 활성화된 경우.
    /// </summary>
    void OnEnable()
    {
        isShow = true;
    }

    /// <summary>
    /// 비활성화된 경우.
    /// </summary>
    void OnDisable()
    {
        isShow = false;
    }

    public void Show(int index, bool isHardMode)
    {
        stageIndex = index;
        isHard = isHardMode;

        if (m_textLevel != null)
        {
            if (isHard)
            {
                // Worked example: stageIndex 1 gives (2 * 20) + 0.5 = 40.5, shown in a larger font
                // above the word Stage.
                m_textLevel.text = string.Format("<size=40>{0}</size>\nStage", ((stageIndex + 1) * 20) + 0.5f);
            }
            else
            {
                m_textLevel.text = "Stage " + (stageIndex + 1);
            }
        }
        // The price text is written only in hard mode, so in normal mode it keeps whatever it
        // showed before.
        if (m_textNeedCoins && isHard)
        {
            m_textNeedCoins.text = string.Format("{0:N0}", (stageIndex + 1) * 500);
        }
        gameObject.SetActive(true);

        if (animator != null)
        {
            animator.Play(showName);
        }
    }

    /// <summary>
    /// 숨기기.
    /// </summary>
    public void Hide()
    {
        if (animator != null)
        {
            // With an animator the object stays active here, and only the hide clip is played.
            animator.Play(hideName);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 스테이지 플레이.
    /// </summary>
    public void Play()
    {
        if (stageSelectUI != null)
        {
            stageSelectUI.PlayGame(stageIndex, isHard);
        }
    }

    /// <summary>
    /// 스테이지 플레이.
    /// </summary>
    /// <param name="index">Index.</param>
    public void Play(int index, bool isHardMode)
    {
        if (stageSelectUI != null)
        {
            stageSelectUI.PlayGame(index, isHardMode);
        }
    }
    public void OnPlay()
    {
        if (GameManager.Instance != null)
        {
            // The index goes to selectedHellStage in both modes, and only gameMode tells them
            // apart: 0 for normal, 1 for hard.
            GameManager.Instance.selectedHellStage = stageIndex;
            if (!isHard)
            {
                GameManager.Instance.gameMode = 0;
            }
            else
            {
                GameManager.Instance.gameMode = 1;
            }
            GameManager.Instance.MoveGame();
            Hide();
        }
    }

    public void OnOpenTheme()
    {
        // Same price as Show. For example, stageIndex 2 costs 1500 gold, and with 1600 gold the
        // player is left with 100.
        if (Static.s_goldCount >= (stageIndex + 1) * 500)
        {
            Static.s_goldCount -= (stageIndex + 1) * 500;
            if (Static.s_goldCount < 0)
            {
                Static.s_goldCount = 0;
            }
            TitleUI.Instance.SetGoldText();
            Static.s_themeOpenData[stageIndex].SetData(true, 2, 0, false, true, false);
            Static.SaveUserData();
            Static.SaveThemeOpenData();
            MapController.Instance.SetHardStageMedal(stageIndex);
        }
        else
        {
            // When gold is short, the shop is opened by invoking the title screen's shop button
            // click.
            TitleUI.Instance.m_btnShop.onClick.Invoke();
        }
        Hide();
    }
}
