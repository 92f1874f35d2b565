/// <summary>
/// The profile of one side of a match: the name, flag and head shown on the start and result
/// panels, the win and loss tallies and the PvP grade.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public string m_id = string.Empty;
    public string m_flag = string.Empty;
    public int m_headIndex = 0;
    public int m_win = 0;
    public int m_lose = 0;
    public int m_pvpRank = 0;
    public int m_pvpPercent = 0;

    /// <summary>
    /// Clears every field. The name and flag become empty strings, never null, since the panels
    /// compare the flag with string.Empty.
    /// </summary>
    public void Init()
    {
        m_id = string.Empty;
        m_flag = string.Empty;
        m_headIndex = 0;
        m_win = 0;
        m_lose = 0;
        m_pvpRank = 0;
        m_pvpPercent = 0;
    }
}
