// Stand-in for Google Play Games (GooglePlayGames.BasicApi.PlayGamesClientConfiguration): the client setup and its Builder.
namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		/// <summary>Receives the invitations the host or a test delivers (RealTimeRoom.DeliverInvitation).</summary>
		public InvitationReceivedDelegate InvitationDelegate { get; private set; }

		public class Builder
		{
			InvitationReceivedDelegate m_invitationDelegate;

			/// <summary>No saved games here: nothing to enable.</summary>
			public Builder EnableSavedGames()
			{
				return this;
			}

			public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate)
			{
				m_invitationDelegate = invitationDelegate;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { InvitationDelegate = m_invitationDelegate };
			}
		}
	}
}
