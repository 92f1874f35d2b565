// Stand-in for Unity's social API (UnityEngine.SocialPlatforms.ISocialPlatform): what Social forwards to.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
	}
}
