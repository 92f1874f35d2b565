// Stand-in for Google Play Games (GooglePlayGames.BasicApi.LeaderboardStart): where a score page starts.
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart
	{
		TopScores = 1,
	}
}
