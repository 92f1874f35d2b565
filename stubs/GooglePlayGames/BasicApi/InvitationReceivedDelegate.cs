// Stand-in for Google Play Games (GooglePlayGames.BasicApi.InvitationReceivedDelegate): called when an invitation arrives.
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
	public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
