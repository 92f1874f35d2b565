// Stand-in for Google Play Games (GooglePlayGames.BasicApi.Multiplayer.RealTimeMultiplayerListener): room callbacks.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>
	/// Callbacks RealTimeRoom makes for room events.
	/// </summary>
	public interface RealTimeMultiplayerListener
	{
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnParticipantLeft(Participant participant);
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}
}
