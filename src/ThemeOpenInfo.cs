/*
 * Holds a theme's open flag, medal index, play count and three option flags for hard play, coin
 * use and ads. It starts closed, with medal index -1 and no plays. SetData replaces every field at
 * once, and the option flags default to false, so a call that omits them clears earlier true
 * values.
 */
using UnityEngine;

public class ThemeOpenInfo
{
	private bool m_isPlayHard;
	private bool m_isUseCoin;
	private bool m_isShowAds;
	private bool m_isOpen;
	private int m_medalIndex;
	private int m_playCount;

	public ThemeOpenInfo()
	{
		m_isPlayHard = false;
		m_isUseCoin = false;
		m_isShowAds = false;
		m_isOpen = false;
		m_medalIndex = -1;
		m_playCount = 0;
	}

	public void SetData(bool isOpen, int medalIndex, int count, bool isPlayHard = false, bool isUseCoin = false, bool isShowAds = false)
	{
		m_isOpen = isOpen;
		m_isPlayHard = isPlayHard;
		m_isUseCoin = isUseCoin;
		m_isShowAds = isShowAds;
		m_medalIndex = medalIndex;
		m_playCount = count;
	}

	public bool GetIsOpen()
	{
		return m_isOpen;
	}

	public bool GetIsPlayHard()
	{
		return m_isPlayHard;
	}

	public bool GetIsUseCoin()
	{
		return m_isUseCoin;
	}

	public bool GetIsShowAds()
	{
		return m_isShowAds;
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
