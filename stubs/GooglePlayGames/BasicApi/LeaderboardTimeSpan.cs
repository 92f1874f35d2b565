// Stand-in for Google Play Games (GooglePlayGames.BasicApi.LeaderboardTimeSpan): the period a board covers.
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardTimeSpan
	{
		AllTime = 3,
	}
}
