// Stand-in for Unity's Social (UnityEngine.Social): forwards to the Play Games stand-in, the only social platform here.
using System;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser
		{
			get { return PlayGamesPlatform.Instance.localUser; }
		}

		/// <summary>Answers the profiles of the asked ids that the platform knows, in the order asked.</summary>
		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			PlayGamesPlatform.Instance.LoadUsers(userIDs, callback);
		}
	}
}
