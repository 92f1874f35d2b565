/*
 * Shows the coin image or the no-coins text, depending on whether the Facebook reward day stamp
 * saved by GanPanObject has reached today.
 */
using System;
using UnityEngine;

public class FacebookPage : MonoBehaviour {

	public GameObject m_imageCoins;
	public GameObject m_descNoCoins;

	void Start()
	{
		DateTime time = Static.NowDate ();
		// Digits are year, two-digit month and two-digit day, so a later day always gives a larger
		// number.
		int timeInt = int.Parse (string.Format ("{0}{1:00}{2:00}", time.Year, time.Month, time.Day));
		int prefFaceInt = int.Parse (PlayerPrefs.GetString ("FacebookCoinTime", "0"));

		if (prefFaceInt >= timeInt) {
			m_imageCoins.SetActive (false);
			m_descNoCoins.SetActive (true);
		} else {
			m_imageCoins.SetActive (true);
			m_descNoCoins.SetActive (false);
		}
	}

}
