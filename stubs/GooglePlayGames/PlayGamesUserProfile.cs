// Stand-in for Google Play Games (GooglePlayGames.PlayGamesUserProfile): a known player's profile.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesUserProfile : IUserProfile
	{
		public PlayGamesUserProfile(string id, string userName)
		{
			this.id = id;
			this.userName = userName;
		}

		public string id { get; private set; }
		public string userName { get; private set; }
		public Texture2D image { get { return null; } }
	}
}
