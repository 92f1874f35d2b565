using UnityEngine;

/// <summary>
/// 선택 가능한 스킬 상자에 스킬 인덱스값과 선택 오브젝트 클래스.
/// </summary>
public class SkillButtonUI : MonoBehaviour
{
    /// <summary>
    /// 스킬 인덱스 값.
    /// </summary>
    public int skillIndex;
    /// <summary>
    /// 스킬이 눌려졌음을 표시하는 오브젝트.
    /// </summary>
    public GameObject highlightObject;

    /// <summary>
    /// 컴포넌트가 초기화 될 때 호출.
    /// </summary>
    void Awake()
    {
        if (GameManager.Instance != null)
        {
            // Registering in Awake means buttons created before GameManager exists never hear
            // skill changes.
            GameManager.Instance.actionUseSkill += CheckSelect;
        }
    }

    /// <summary>
    /// 게임 오브젝트를 삭제할 때 호출.
    /// </summary>
    void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.actionUseSkill -= CheckSelect;
        }
    }

    /// <summary>
    /// 게임 오브젝트의 컴포넌트가 추가된 혹은 리셋 할 때 호출.
    /// </summary>
    void Reset()
    {
        // Editor only: the new component counts itself, so the nth button added gets index n - 1.
        SkillButtonUI[] objects = FindObjectsOfType<SkillButtonUI>();
        if (objects != null)
        {
            skillIndex = objects.Length - 1;
        }
        else
        {
            skillIndex = 0;
        }
        objects = null;
    }

    /// <summary>
    /// 게임 시작할 때 호출.
    /// </summary>
    void Start()
    {
        // Syncs the highlight with the skill already selected when the scene loads.
        CheckSelect();
    }

    /// <summary>
    /// 스킬 버튼이 선택되었는지 확인하여 선택 오브젝트를 켜고 끈다.
    /// </summary>
    private void CheckSelect()
    {
        if (GameManager.Instance != null)
        {
            // Exactly one button is highlighted, the one whose index matches the current skill.
            if (skillIndex == GameManager.Instance.GetSkillIndex())
            {
                if (highlightObject != null)
                {
                    highlightObject.SetActive(true);
                }
            }
            else
            {
                if (highlightObject != null)
                {
                    highlightObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 스킬을 선택할 때 호출.
    /// </summary>
    public void Select()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.SetSkill(skillIndex);
        }
    }
}
