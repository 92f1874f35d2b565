// Stand-in for Google Mobile Ads (GoogleMobileAds.Api.AdRequest): an ad request, made with its Builder.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}
