// Stand-in for Google Play Games (GooglePlayGames.PlayGamesScore): one ranked leaderboard entry.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>
	/// One ranked score; the constructor sets every field.
	/// </summary>
	public class PlayGamesScore : IScore
	{
		public PlayGamesScore(string leaderboardID, string userID, long value, int rank)
		{
			this.leaderboardID = leaderboardID;
			this.userID = userID;
			this.value = value;
			this.rank = rank;
		}

		public string leaderboardID { get; private set; }
		public string userID { get; private set; }
		public long value { get; private set; }
		public int rank { get; private set; }
	}
}
