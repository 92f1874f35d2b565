// Stand-in for Google Mobile Ads (GoogleMobileAds.Api.RewardBasedVideoAd): a rewarded video that loads, shows, rewards and closes.
using System;
using Stubs;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Events fire at once. LoadAd succeeds unless Stubs.ServiceSettings.adsFailToLoad. Show plays a
	/// loaded video: OnAdOpening, OnAdRewarded (rewardType/rewardAmount, the ad unit's reward),
	/// OnAdClosed; it then needs a new load. The instance and the show count clear on EngineHost.onReset.
	/// </summary>
	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd s_instance;

		/// <summary>Host/test: how many videos were shown since the last reset.</summary>
		public static int shownCount;

		public string rewardType = "reward";
		public double rewardAmount = 1;

		bool m_loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		static RewardBasedVideoAd()
		{
			EngineHost.onReset += () =>
			{
				s_instance = null;
				shownCount = 0;
			};
		}

		RewardBasedVideoAd()
		{
		}

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new RewardBasedVideoAd();
				}
				return s_instance;
			}
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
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
			if (!m_loaded)
			{
				return;
			}
			m_loaded = false;
			shownCount++;
			if (OnAdOpening != null)
			{
				OnAdOpening(this, EventArgs.Empty);
			}
			if (OnAdRewarded != null)
			{
				OnAdRewarded(this, new Reward { Type = rewardType, Amount = rewardAmount });
			}
			if (OnAdClosed != null)
			{
				OnAdClosed(this, EventArgs.Empty);
			}
		}
	}
}
