using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row; GameCenterController fills it.
/// </summary>
public class RankList : MonoBehaviour
{
    public Text m_rank;
    public Text m_name;
    public Text m_score;
    public Image m_flag;
    /// <summary>
    /// Parent of the medal of ranks 1 to 3.
    /// </summary>
    public GameObject m_medalPivot;
    /// <summary>
    /// Win rate (versus board).
    /// </summary>
    public Text m_rate;
    /// <summary>
    /// Grade image (versus board).
    /// </summary>
    public Image m_grade;
    /// <summary>
    /// Profile picture (Play Games board).
    /// </summary>
    public Image m_pic;
}
