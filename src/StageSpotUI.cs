using UnityEngine;
using HedgehogTeam.EasyTouch;

public class StageSpotUI : MonoBehaviour
{
    /// <summary>
    /// Normal spots hold a stage index; hard spots hold a hard stage rank.
    /// </summary>
    public int stageIndex;
    // true 면 Hard, false 면 Normal.
    public bool isHardMode;
    /// <summary>
    /// 팝업 및 게임 실행 처리하는 부분.
    /// </summary>
    public StagePopupUI stageSelectUI;

    /// <summary>
    /// 터치가 계속됨...
    /// </summary>
    private bool m_isTouchOver;

    /// <summary>
    /// 게임 오브젝트가 활성화된 경우 호출.
    /// </summary>
    void OnEnable()
    {
        OnEnableTouch(true);
    }

    /// <summary>
    /// 게임 오브젝트가 비활성화 된 경우 호출.
    /// </summary>
    void OnDisable()
    {
        // Unsubscribing on disable keeps hidden spots from reacting to touches.
        OnEnableTouch(false);
    }

    /// <summary>
    /// 게임 오브젝트가 파괴된 경우 호출.
    /// </summary>
    void OnDestroy()
    {
        // Also unsubscribes on destroy; removing a handler that is not attached has no effect.
        OnEnableTouch(false);
    }

    /// <summary>
    /// 터치 이벤트 수신 여부를 설정.
    /// </summary>
    /// <param name="isEnable">If set to <c>true</c> is enable.</param>
    void OnEnableTouch(bool isEnable)
    {
        if (isEnable)
        {
            EasyTouch.On_TouchStart += OnTouchStart;
            EasyTouch.On_TouchUp += OnTouchUp;
            EasyTouch.On_DragStart += OnDragStart;
        }
        else
        {
            EasyTouch.On_TouchStart -= OnTouchStart;
            EasyTouch.On_TouchUp -= OnTouchUp;
            EasyTouch.On_DragStart -= OnDragStart;
        }
    }

    /// <summary>
    /// 터치를 시작했을 때 호출.
    /// </summary>
    /// <param name="g">제스처.</param>
    public void OnTouchStart(Gesture g)
    {
        // 전달된 게임 오브젝트와 현재의 게임 오브젝트가 같을 경우.
        if (g.pickedObject != gameObject)
        {
            return;
        }

        m_isTouchOver = true;
    }

    /// <summary>
    /// 터치를 하다가 끝났을 때 호출.
    /// </summary>
    /// <param name="g">제스처.</param>
    public void OnTouchUp(Gesture g)
    {
        // 전달된 게임 오브젝트와 현재의 게임 오브젝트가 같을 경우.
        if (g.pickedObject != gameObject)
        {
            return;
        }

        // 터치가 끝났을 때 라이프가 1개 이상 남아 있다면 게임 시작.
        if (m_isTouchOver)
        {
            if (Static.s_lifeCount > 0)
            {
                if (Static.s_highLevel >= stageIndex)
                {
                    if (MapController.Instance)
                    {
                        MapController.Instance.GetComponent<AudioSource>().Play();
                    }

                    if (isHardMode)
                    {
                        // A hard rank unlocks after 20 cleared stages per rank: rank 1 needs high
                        // level 40; the count check guards the list index.
                        if (Static.s_highLevel >= (stageIndex + 1) * 20 && stageIndex < Static.s_themeOpenData.Count)
                        {
                            if (!Static.s_themeOpenData[stageIndex].GetIsOpen())
                            {
                                // A locked hard stage opens the buy popup instead of starting.
                                stageSelectUI.Show(stageIndex, isHardMode);
                            }
                            else
                            {
                                PlayGame(stageIndex, isHardMode);
                            }
                        }
                        else
                        {
                            if (MapController.Instance)
                            {
                                MapController.Instance.OnShowWarningPicket();
                            }
                        }
                    }
                    else
                    {
                        bool isOpen = false;
                        if (stageIndex == 0)
                        {
                            isOpen = true;
                        }
                        else if (stageIndex > 0)
                        {
                            // Every 20th normal stage after the first requires the previous hard
                            // rank to be bought; stage 40 checks rank 1.
                            if ((stageIndex % 20) == 0)
                            {
                                if (Static.s_themeOpenData[(stageIndex / 20) - 1].GetIsOpen())
                                {
                                    isOpen = true;
                                }
                            }
                            else
                            {
                                isOpen = true;
                            }
                        }

                        if (isOpen)
                        {
                            PlayGame(stageIndex, isHardMode);
                        }
                        else
                        {
                            if (MapController.Instance)
                            {
                                MapController.Instance.OnShowWarningPicket();
                            }
                        }
                    }
                }
                else
                {
                    if (MapController.Instance)
                    {
                        MapController.Instance.OnShowWarningPicket();
                    }
                }
            }
            else
            {
                // With no lives left the empty-lives popup shows instead of starting.
                if (TitleUI.Instance && TitleUI.Instance.m_popupEmptyBall)
                {
                    TitleUI.Instance.m_popupEmptyBall.SetActive(true);
                }
            }
        }
    }

    public void PlayGame(int index, bool isHardMode)
    {
        if (GameManager.Instance != null)
        {
            if (!isHardMode)
            {
                // Normal and hard modes store their index in separate fields on GameManager.
                GameManager.Instance.selectedStage = index;
                GameManager.Instance.gameMode = 0;
            }
            else
            {
                GameManager.Instance.selectedHellStage = index;
                GameManager.Instance.gameMode = 1;
            }
            GameManager.Instance.MoveGame();
        }
    }

    /// <summary>
    /// 터치를 시작 한 후, 드래그 하고 있을 때 호출.
    /// </summary>
    /// <param name="g">제스처.</param>
    public void OnDragStart(Gesture g)
    {
        // 전달된 게임 오브젝트와 현재의 게임 오브젝트가 같을 경우.
        if (g.pickedObject != gameObject)
        {
            return;
        }

        // Starting a drag cancels the pending tap so swiping across the map does not launch a
        // stage.
        m_isTouchOver = false;
    }
}
