// Stand-in for Google Mobile Ads (GoogleMobileAds.Api.InterstitialAd): a full-screen ad that loads, shows and closes.
using System;
using Stubs;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Events fire at once. LoadAd succeeds unless Stubs.ServiceSettings.adsFailToLoad. Show of a
	/// loaded ad raises OnAdOpening then OnAdClosed; the ad then needs a new load. A destroyed ad
	/// does nothing more.
	/// </summary>
	public class InterstitialAd
	{
		/// <summary>Host/test: how many interstitials were shown since the last reset.</summary>
		public static int shownCount;

		bool m_loaded;
		bool m_destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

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
			if (m_destroyed)
			{
				return;
			}
			m_loaded = !ServiceSettings.adsFailToLoad;
			if (m_loaded)
			{
				if (OnAdLoaded != null)
				{
					OnAdLoaded(this, EventArgs.Empty);
				}
			}
			else if (OnAdFailedToLoad != null)
			{
				OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
			}
		}

		public bool IsLoaded()
		{
			return m_loaded;
		}

		public void Show()
		{
			if (!m_loaded || m_destroyed)
			{
				return;
			}
			m_loaded = false;
			shownCount++;
			if (OnAdOpening != null)
			{
				OnAdOpening(this, EventArgs.Empty);
			}
			if (OnAdClosed != null)
			{
				OnAdClosed(this, EventArgs.Empty);
			}
		}

		public void Destroy()
		{
			m_destroyed = true;
			m_loaded = false;
		}
	}
}
