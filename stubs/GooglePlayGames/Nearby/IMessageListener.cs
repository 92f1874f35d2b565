// Stand-in for Google Play Games Nearby (GooglePlayGames.BasicApi.Nearby.IMessageListener): messages from a connected endpoint.
namespace GooglePlayGames.BasicApi.Nearby
{
	public interface IMessageListener
	{
		void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);
		void OnRemoteEndpointDisconnected(string remoteEndpointId);
	}
}
