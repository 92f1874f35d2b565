using System;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// The event arguments used when an ad fails to load.
	/// </summary>
	public class AdFailedToLoadEventArgs : System.EventArgs
	{
		/// <summary>
		/// Gets or sets the message for the load failure.
		/// </summary>
		public string Message { get; set; }
	}
}
