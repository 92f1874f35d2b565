// Stand-in for Google Play Games (GooglePlayGames.BasicApi.LeaderboardCollection): which players a board lists.
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardCollection
	{
		Public = 1,
	}
}
