// Stand-in for Unity's social API (UnityEngine.SocialPlatforms.ILocalUser): the player signed in on this device.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}
