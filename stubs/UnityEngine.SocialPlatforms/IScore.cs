// Stand-in for Unity's social API (UnityEngine.SocialPlatforms.IScore): one leaderboard entry.
namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
		string userID { get; }
		int rank { get; }
		long value { get; }
	}
}
