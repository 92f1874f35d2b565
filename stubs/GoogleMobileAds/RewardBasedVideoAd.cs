// Stand-in for Google Mobile Ads (GoogleMobileAds.Api.RewardBasedVideoAd): a rewarded video that loads, shows, rewards and closes.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Events fire at once. LoadAd succeeds unless Stubs.ServiceSettings.adsFailToLoad. Show plays a
	/// loaded video: OnAdOpening, OnAdRewarded (rewardType/rewardAmount, the ad unit's reward),
	/// OnAdClosed; it then needs a new load. The instance and the show count clear on EngineHost.onReset.
	/// </summary>
	public class RewardBasedVideoAd : AdBase
	{
		static RewardBasedVideoAd s_instance;

		/// <summary>Host/test: how many videos were shown since the last reset.</summary>
		public static int shownCount;

		public string rewardType = "reward";
		public double rewardAmount = 1;

		public event EventHandler<Reward> OnAdRewarded;

		string m_adUnitId;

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
			m_adUnitId = adUnitId;
			Load();
		}

		public void Show()
		{
			if (Play(() =>
			{
				if (OnAdRewarded != null)
				{
					OnAdRewarded(this, new Reward { Type = rewardType, Amount = rewardAmount });
				}
			}))
			{
				shownCount++;
				Debug.Log("Rewarded video shown: " + m_adUnitId);
			}
		}
	}
}
