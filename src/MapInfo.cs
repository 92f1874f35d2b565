/*
 * Holds one map's clear flag, medal index and play count. The default constructor starts
 * uncleared, with medal index -1 and no plays; SetData overwrites all three values.
 */
using UnityEngine;

public class MapInfo
{
	private bool m_isClear;
	private int m_medalIndex;
	private int m_playCount;

	public MapInfo()
	{
		m_isClear = false;
		m_medalIndex = -1;
		m_playCount = 0;
	}

	public MapInfo(bool isClear, int medalIndex, int count)
	{
		m_isClear = isClear;
		m_medalIndex = medalIndex;
		m_playCount = count;
	}

	public void SetData(bool isClear, int medalIndex, int count)
	{
		m_isClear = isClear;
		m_medalIndex = medalIndex;
		m_playCount = count;
	}

	public int GetMedalIndex()
	{
		return m_medalIndex;
	}


	public void SetPlayCount(int count)
	{
		m_playCount = count;
	}

	public int GetPlayCount()
	{
		return m_playCount;
	}

}
