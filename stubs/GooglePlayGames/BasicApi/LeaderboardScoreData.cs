// Stand-in for Google Play Games (GooglePlayGames.BasicApi.LeaderboardScoreData): one page of a leaderboard.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class LeaderboardScoreData
	{
		public LeaderboardScoreData(string id, IScore[] scores, IScore playerScore)
		{
			Id = id;
			Scores = scores;
			PlayerScore = playerScore;
		}

		public string Id { get; private set; }
		public IScore[] Scores { get; private set; }
		/// <summary>The signed-in player's entry; null when the player has no score on the board.</summary>
		public IScore PlayerScore { get; private set; }
	}
}
