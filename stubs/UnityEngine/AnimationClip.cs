// Stand-in for Unity's engine (UnityEngine.AnimationClip): a named clip with a length (1 second unless set).
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public AnimationClip() { }

        public float length { get; set; } = 1f;
    }
}
