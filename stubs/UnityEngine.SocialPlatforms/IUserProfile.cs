// Stand-in for Unity's social API (UnityEngine.SocialPlatforms.IUserProfile): a player's public profile.
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
		/// <summary>The profile picture; null while none is loaded (the stand-ins have no pictures).</summary>
		Texture2D image { get; }
	}
}
