// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): what its ad types share, loading and the show events.
using System;
using Stubs;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Events fire at once. A load succeeds unless Stubs.ServiceSettings.adsFailToLoad. Showing a
	/// loaded ad raises OnAdOpening, then what the ad gives, then OnAdClosed; the ad then needs a
	/// new load.
	/// </summary>
	public abstract class AdBase
	{
		protected bool m_loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		protected void Load()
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

		// false when nothing is loaded
		protected bool Play(Action during)
		{
			if (!m_loaded)
			{
				return false;
			}
			m_loaded = false;
			if (OnAdOpening != null)
			{
				OnAdOpening(this, EventArgs.Empty);
			}
			if (during != null)
			{
				during();
			}
			if (OnAdClosed != null)
			{
				OnAdClosed(this, EventArgs.Empty);
			}
			return true;
		}
	}
}
