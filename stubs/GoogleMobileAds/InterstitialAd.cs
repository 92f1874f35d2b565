// Stand-in for Google Mobile Ads (GoogleMobileAds.Api.InterstitialAd): a full-screen ad that loads, shows and closes.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Loads and shows as AdBase says. A destroyed ad does nothing more.
	/// </summary>
	public class InterstitialAd : AdBase
	{
		/// <summary>Host/test: how many interstitials were shown since the last reset.</summary>
		public static int shownCount;

		bool m_destroyed;

		static InterstitialAd()
		{
			EngineHost.onReset += () => shownCount = 0;
		}

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public string adUnitId { get; private set; }

		public void LoadAd(AdRequest request)
		{
			if (!m_destroyed)
			{
				Load();
			}
		}

		public void Show()
		{
			if (!m_destroyed && Play(null))
			{
				shownCount++;
				Debug.Log("Interstitial shown: " + adUnitId);
			}
		}

		public void Destroy()
		{
			m_destroyed = true;
			m_loaded = false;
		}
	}
}
