// Stand-in for Unity's engine (UnityEngine.RuntimePlatform): the platform the player runs on (a subset, with Unity's values).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }
}
