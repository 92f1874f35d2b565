using DG.Tweening;
using UnityEngine;

/// <summary>
/// The title-screen map: moves the map to a stage spot, shows the locked-stage warning and marks
/// bought hard stages as open. StageSpotUI plays the AudioSource on this object, so one must be
/// added beside it.
/// </summary>
public class MapController : MonoBehaviour
{
    public static MapController Instance;

    /// <summary>
    /// The map moved so that a stage spot sits at its parent's origin (the screen centre). The
    /// stage spots are its children.
    /// </summary>
    public Transform m_map;
    /// <summary>
    /// Locked-stage warning, shown for m_warningTime seconds.
    /// </summary>
    public GameObject m_warningPicket;
    public float m_warningTime = 2f;
    /// <summary>
    /// Open mark of each hard stage rank, indexed by rank.
    /// </summary>
    public GameObject[] m_hardStageMedals = new GameObject[0];

    void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }
    }

    void Start()
    {
        // Ranks already bought show as open.
        for (int i = 0; i < m_hardStageMedals.Length && i < Static.s_themeOpenData.Count; i++)
        {
            m_hardStageMedals[i].SetActive(Static.s_themeOpenData[i].GetIsOpen());
        }
    }

    /// <summary>
    /// Slides the map over time seconds until the normal spot of that stage index is centred. An
    /// index with no spot leaves the map where it is.
    /// </summary>
    public void MoveMapToLevel(int mapIndex, float time)
    {
        foreach (StageSpotUI spot in m_map.GetComponentsInChildren<StageSpotUI>(true))
        {
            if (spot.isHardMode || spot.stageIndex != mapIndex)
            {
                continue;
            }

            // The spot in the map parent's space; moving the map by minus that puts it at the origin.
            Vector3 spotPos = m_map.parent != null ? m_map.parent.InverseTransformPoint(spot.transform.position) : spot.transform.position;
            Vector3 target = m_map.localPosition - spotPos;
            target.z = m_map.localPosition.z;

            m_map.DOKill();
            m_map.DOLocalMove(target, time);
            return;
        }
    }

    public void OnShowWarningPicket()
    {
        // A new warning restarts the timer of one still showing.
        CancelInvoke("HideWarningPicket");
        m_warningPicket.SetActive(true);
        Invoke("HideWarningPicket", m_warningTime);
    }

    void HideWarningPicket()
    {
        m_warningPicket.SetActive(false);
    }

    public void SetHardStageMedal(int stageIndex)
    {
        if (stageIndex >= 0 && stageIndex < m_hardStageMedals.Length)
        {
            m_hardStageMedals[stageIndex].SetActive(true);
        }
    }
}
