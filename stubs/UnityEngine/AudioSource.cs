// Stand-in for Unity's engine (UnityEngine.AudioSource): plays nothing (there is no sound here).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public void Play() { }
    }
}
