// Stand-in for Unity's engine (UnityEngine.SendMessageOptions): whether SendMessage requires a receiver.
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
