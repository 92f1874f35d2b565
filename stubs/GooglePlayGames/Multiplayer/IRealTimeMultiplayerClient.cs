// Stand-in for Google Play Games (GooglePlayGames.BasicApi.Multiplayer.IRealTimeMultiplayerClient): real-time rooms.
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>
	/// Room operations RealTimeRoom implements; each join method reports through the listener's
	/// OnRoomConnected.
	/// </summary>
	public interface IRealTimeMultiplayerClient
	{
		void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
		void CreateWithInvitationScreen(uint minOpponents, uint maxOppponents, uint variant, RealTimeMultiplayerListener listener);
		void AcceptFromInbox(RealTimeMultiplayerListener listener);
		void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener);
		void SendMessageToAll(bool reliable, byte[] data);
		void SendMessage(bool reliable, string participantId, byte[] data);
		List<Participant> GetConnectedParticipants();
		Participant GetSelf();
		void LeaveRoom();
	}
}
