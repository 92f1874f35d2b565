/// <summary>
/// One owned character item (an entry of Static.s_itemHead, s_itemBody or s_itemStick): the item's
/// index and its enchant level, from 1 up to 10.
/// </summary>
[System.Serializable]
public class ItemLevelInfo
{
	public int m_index;
	public int m_level;

	public ItemLevelInfo()
	{
	}

	public ItemLevelInfo(int index, int level)
	{
		m_index = index;
		m_level = level;
	}
}
