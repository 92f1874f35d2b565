// Stand-in for Unity's engine (UnityEngine.AudioClip): a named, silent clip with a length (1 second).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        public float length { get; internal set; } = 1f;
    }
}
