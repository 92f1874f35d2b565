// Stand-in for Google Play Games (GooglePlayGames.BasicApi.Multiplayer.Invitation): an invitation to a room.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
		public Invitation(string invitationId, Participant inviter)
		{
			InvitationId = invitationId;
			Inviter = inviter;
		}

		public string InvitationId { get; private set; }
		public Participant Inviter { get; private set; }
	}
}
