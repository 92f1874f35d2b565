// Stand-in for Google Play Games Nearby (GooglePlayGames.BasicApi.Nearby.EndpointDetails): a device found nearby.
namespace GooglePlayGames.BasicApi.Nearby
{
	public struct EndpointDetails
	{
		public EndpointDetails(string endpointId)
		{
			EndpointId = endpointId;
		}

		public string EndpointId { get; private set; }
	}
}
