using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class StageSelectUI : MonoBehaviour
{
    /// <summary>
    /// 스테이지 간격을 결정한다.
    /// 예를들어 10이면, 10개의 스테이지를 하나의 테마로 만든다.
    /// </summary>
    public int stageInterval = 10;
    /// <summary>
    /// 영역(테마)을 이동: 테마 중에...
    /// </summary>
    public ThemeArea themeArea;
    public Button PrevButton, NextButton;
    public StagePopupUI stagePopupUI;
    /// <summary>
    /// 테마들.
    /// </summary>
    public GameObject[] themes;
    /// <summary>
    ///  화면을 드래그하여 테마를 이동 가능하다면...
    /// </summary>
    public bool usedDrageScreen = true;

    /// <summary>
    /// 선택된 테마.
    /// </summary>
    private int selectTheme;

    /// <summary>
    /// 터치되는 오브젝트를 확인할 때.
    /// </summary>
    private RaycastHit hit;
    /// <summary>
    /// Ray를 통해 위치를 변환하기 위함.
    /// </summary>
    private Plane plane;

    /// <summary>
    /// isApplyCamera turns true once the drag passes 2 world units; only then does releasing change
    /// theme.
    /// </summary>
    private bool isStageSelect, isMoveCamera, isApplyCamera;
    /// <summary>
    /// 선택된 오브젝트.
    /// </summary>
    private Transform selectedObject;
    /// <summary>
    /// 씬 이동이 시작됨.
    /// </summary>
    private bool isMoveScene;
    /// <summary>
    /// 터치 시작지점.
    /// </summary>
    private Vector3 inputStart, inputMove;

    /// <summary>
    /// 게임 오브젝트가 활성화되고, Update가 호출되기 전에 호출됨.
    /// </summary>
    void Start()
    {
        InitUI();
    }

    /// <summary>
    /// 동적으로 프레임을 호출.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !CheckTouchUI())
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Physics.Raycast(ray, out hit);
            // A press on a stage button is only a candidate; it plays only if the release lands on
            // the same object.
            if (hit.collider != null && hit.transform.tag.Equals("Stage_Button"))
            {
                isStageSelect = true;
                selectedObject = hit.transform;
                // Returning here keeps a stage press from also starting a drag.
                return;
            }
            else
            {
                if (usedDrageScreen)
                {
                    inputStart = GetConvertPosition(Input.mousePosition);
                    isMoveCamera = true;
                }
            }
        }
        if (usedDrageScreen && Input.GetMouseButton(0) && isMoveCamera)
        {
            if (themeArea != null)
            {
                // The offset is measured from the press point, not the previous frame, so the area
                // follows the finger.
                inputMove = GetConvertPosition(Input.mousePosition) - inputStart;
                themeArea.AddAreaPosition(inputMove.x);
                // Drags within 2 units either way snap back on release instead of changing theme.
                if ((inputMove.x > 2) || (inputMove.x < -2))
                {
                    isApplyCamera = true;
                }
                else
                {
                    isApplyCamera = false;
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (isStageSelect)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                Physics.Raycast(ray, out hit);
                if (hit.collider != null && selectedObject == hit.transform)
                {
                    StageSpotUI stageSpot = hit.transform.GetComponent<StageSpotUI>();
                    if (stageSpot != null)
                    {
                        PlayGame(stageSpot.stageIndex, stageSpot.isHardMode);
                    }
                }
            }

            if (usedDrageScreen)
            {
                if (isApplyCamera)
                {
                    // Dragging right (positive x) reveals the previous theme.
                    if (inputMove.x > 0)
                    {
                        MoveToPrev();
                    }
                    else if (inputMove.x < 0)
                    {
                        MoveToNext();
                    }
                }
                else if (themeArea != null)
                {
                    themeArea.Cancel();
                }
            }

            isStageSelect = false;
            selectedObject = null;
            isMoveCamera = false;
            isApplyCamera = false;
        }
    }

    /// <summary>
    /// 터치된 곳이 UI 위라면 True, UI가 아니라면 False를 반환함.
    /// </summary>
    /// <returns><c>true</c>, if touch user interface was checked, <c>false</c> otherwise.</returns>
    private bool CheckTouchUI()
    {
        PointerEventData pointEvent = new PointerEventData(EventSystem.current);
        pointEvent.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> res = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointEvent, res);
        // Any UI hit counts, so touches over buttons never drive the map.
        return res.Count > 0;
    }

    /// <summary>
    /// 화면에서 터치된 지점을 실제 월드 위치로 변환하는 함수.
    /// </summary>
    /// <returns>The convert position.</returns>
    /// <param name="position">Position.</param>
    private Vector3 GetConvertPosition(Vector3 position)
    {
        if (Camera.main.orthographic)
        {
            return Camera.main.ScreenToWorldPoint(position);
        }
        else
        {
            Ray ray = Camera.main.ScreenPointToRay(position);
            float enter = 0.0f;

            // The plane is z = 0, so the perspective ray hits the map surface; parallel rays fall
            // back to the origin.
            if (plane.Raycast(ray, out enter))
            {
                return ray.GetPoint(enter);
            }
            else
            {
                return Vector3.zero;
            }
        }
    }

    private void InitUI()
    {
        // The plane must exist before any drag is converted; it faces the camera at z = 0.
        plane = new Plane(-Vector3.forward, Vector3.zero);
        if (GameManager.Instance != null)
        {
            // The theme is derived from the last stage: stage 25 with an interval of 10 opens
            // theme 2, clamped to the last theme.
            selectTheme = GameManager.Instance.selectedStage / stageInterval;
            if (themes != null && selectTheme >= themes.Length)
            {
                selectTheme = themes.Length - 1;
            }
        }

        if (themeArea != null)
        {
            themeArea.SetAreaPosition(selectTheme);
        }

        // 왼쪽, 오른쪽 버튼의 표시 여부 설정.
        CheckMoveButtons();
    }

    /// <summary>
    /// 왼쪽으로 이동 가능한지 확인하고 이에 따라 버튼 이동도 가능하게합니다.
    /// </summary>
    /// <returns><c>true</c>, 왼쪽으로 이동 가능; <c>false</c>otherwise.</returns>
    private bool CheckPrevButton()
    {
        bool isActive = false;
        if (themes != null && themes.Length > 0)
        {
            if (selectTheme > 0)
            {
                isActive = true;
            }
        }

        if (PrevButton != null)
        {
            PrevButton.interactable = isActive;
        }

        return isActive;
    }

    /// <summary>
    /// 전진 이동 가능한지 확인하고 이에 따라 버튼 이동도 가능하게합니다.
    /// </summary>
    /// <returns><c>true</c>, 오른쪽으로 이동 가능; <c>false</c>otherwise.</returns>
    private bool CheckNextButton()
    {
        bool isActive = false;
        if (themes != null && themes.Length > 0)
        {
            if (themes.Length - 1 > selectTheme)
            {
                isActive = true;
            }
        }

        if (NextButton != null)
        {
            NextButton.interactable = isActive;
        }

        return isActive;
    }

    private void CheckMoveButtons()
    {
        // 이전 버튼.
        CheckPrevButton();
        // 다음 버튼.
        CheckNextButton();
    }

    /// <summary>
    /// 다음 영역(테마)로 이동.
    /// </summary>
    public void MoveToNext()
    {
        if (themes != null && themeArea != null)
        {
            // CheckNextButton also updates the button's interactable state as a side effect.
            if (CheckNextButton())
            {
                ++selectTheme;
                themeArea.SetAreaPosition(selectTheme);
            }
            else
            {
                // At the end of the list the area snaps back to the current theme.
                themeArea.Cancel();
            }
        }

        CheckMoveButtons();
    }

    /// <summary>
    /// 이전 영역(테마)로 이동.
    /// </summary>
    public void MoveToPrev()
    {
        if (themes != null && themeArea != null)
        {
            if (CheckPrevButton())
            {
                --selectTheme;
                themeArea.SetAreaPosition(selectTheme);
            }
            else
            {
                themeArea.Cancel();
            }
        }

        CheckMoveButtons();
    }

    /// <summary>
    /// 스테이지를 눌렀을 때 실행할 팝업 표시.
    /// </summary>
    /// <param name="index">Index.</param>
    public void PlayPopup(int index, bool isHardMode)
    {
        if (stagePopupUI != null)
        {
            stagePopupUI.Show(index, isHardMode);
        }
        else
        {
            PlayGame(index, isHardMode);
        }
    }

    /// <summary>
    /// 스테이지 실행하기.
    /// </summary>
    /// <param name="index">Index.</param>
    public void PlayGame(int index, bool isHardMode)
    {
        // isMoveScene blocks repeat loads from double taps and is never reset, so only one scene
        // change happens per instance.
        if (!isMoveScene)
        {
            if (GameManager.Instance != null)
            {
                // Normal and hard modes keep their index in separate fields, as in StageSpotUI.
                if (!isHardMode)
                {
                    GameManager.Instance.selectedStage = index;
                    GameManager.Instance.gameMode = 0;
                }
                else
                {
                    GameManager.Instance.selectedHellStage = index;
                    GameManager.Instance.gameMode = 1;
                }
                GameManager.Instance.MoveGame();
                isMoveScene = true;
            }
        }
    }

    public void MoveTitle()
    {
        if (!isMoveScene)
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.MoveTitle();
                isMoveScene = true;
            }
        }
    }
}
