// Stand-in for Google Play Games (GooglePlayGames.PlayGamesLocalUser): signs in the player named by Stubs.ServiceSettings.
using System;
using Stubs;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		string m_id = string.Empty;
		string m_userName = string.Empty;

		/// <summary>Empty until signed in, as in Play Games.</summary>
		public string id { get { return m_id; } }
		public string userName { get { return m_userName; } }
		public Texture2D image { get { return null; } }
		public bool authenticated { get; private set; }

		/// <summary>
		/// Answers at once: true when already signed in or when sign-in works (id and name taken from
		/// ServiceSettings now); false when ServiceSettings.signInRefuses.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			if (!authenticated && !ServiceSettings.signInRefuses)
			{
				m_id = ServiceSettings.playerId;
				m_userName = ServiceSettings.playerName;
				authenticated = true;
			}
			callback(authenticated);
		}
	}
}
