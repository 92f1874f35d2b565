using UnityEngine;

/// <summary>
/// Leaderboard popup: rows of m_rankList are made under m_ranksParent, and m_myRank is the player's
/// own row.
/// </summary>
public class PopRanking : MonoBehaviour
{
    public Transform m_ranksParent;
    public RankList m_myRank;
    /// <summary>
    /// Row prefab (a RankList with an Image).
    /// </summary>
    public GameObject m_rankList;
}
