/*
 * Counts down to the next free gift, stored in Static.s_giftTime as seconds, rewriting the timer
 * text every second and setting m_isAvailable once that time passes. The first timer ever set up
 * puts the target m_fillTime minutes ahead; GiftSpin resets it after a reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftTimer : MonoBehaviour {

	/// <summary>
	/// Only the first instance is kept; later copies destroy their own GameObject in Awake.
	/// </summary>
	public static GiftTimer Instance;
	public Text m_timerText;
	public bool m_isAvailable = false;
	public float m_fillTime = 120f;

	void Awake()
	{
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Destroy (gameObject);
			return;
		}
	}

	void OnInit()
	{
		if (!Static.s_isInitializedGiftTimer) {
			Static.s_giftTime = (int)((m_fillTime * 60) + (Static.NowTime()));
			Static.s_isInitializedGiftTimer = true;
		}
		long difference = Static.s_giftTime - Static.NowTime ();

		if (difference > 0) {
			m_isAvailable = false;

			// With 3725 seconds left this gives 1, 2 and 5, shown as 1:02.05 with the seconds in a
			// smaller size.
			int hours = (int) difference/(60*60);
			int minutes = (int) (difference/60) % 60;
			int seconds = (int) difference%(60);

			if (m_timerText) {
				m_timerText.text = string.Format("{0}:{1:00}.<size=18>{2:00}</size>", hours, minutes, seconds);
			}
		} else {
			m_isAvailable = true;
			if (m_timerText) {
				m_timerText.text = "Available";
			}
		}
	}

	// Use this for initialization
	void Start () {
		OnInit ();
		StartCoroutine (OnStartTimer ());
	}

	void OnDestroy()
	{
		StopCoroutine (OnStartTimer ());
    }

	IEnumerator OnStartTimer()
	{
		while (true) {
			OnCheckAvailable ();
			yield return new WaitForSeconds (1f);
		}
	}

	void OnCheckAvailable()
	{
		// Once m_isAvailable is true nothing here sets it back, so a new s_giftTime is only shown
		// after OnInit runs again.
		if (!m_isAvailable) {
			long difference = Static.s_giftTime - Static.NowTime ();

			if (difference > 0) {

				int hours = (int)(difference / 60) / 60;
				int minutes = (int)(difference / 60) % 60;
				int seconds = (int)difference % 60;

				if (m_timerText) {
					m_timerText.text = string.Format ("{0}:{1:00}.<size=18>{2:00}</size>", hours, minutes, seconds);
				}
			} else {
				m_isAvailable = true;
				if (m_timerText) {
					m_timerText.text = "Available";
				}
			}
		}
	}
}
