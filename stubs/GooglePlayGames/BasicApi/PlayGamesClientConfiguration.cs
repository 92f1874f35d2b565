// Stand-in for Google Play Games (GooglePlayGames.BasicApi.PlayGamesClientConfiguration): the client setup and its Builder.
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		PlayGamesClientConfiguration(Builder builder)
		{
			EnableSavedGames = builder.m_enableSavedGames;
			InvitationDelegate = builder.m_invitationDelegate;
		}

		public bool EnableSavedGames { get; private set; }
		/// <summary>Receives the invitations the host or a test delivers (RealTimeRoom.DeliverInvitation).</summary>
		public InvitationReceivedDelegate InvitationDelegate { get; private set; }

		public class Builder
		{
			internal bool m_enableSavedGames;
			internal InvitationReceivedDelegate m_invitationDelegate;

			public Builder EnableSavedGames()
			{
				m_enableSavedGames = true;
				return this;
			}

			public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate)
			{
				m_invitationDelegate = invitationDelegate;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration(this);
			}
		}
	}
}
