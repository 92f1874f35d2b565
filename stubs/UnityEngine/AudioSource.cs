// Stand-in for Unity's engine (UnityEngine.AudioSource): plays nothing, but is playing for its clip's length.
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] double m_end = -1;

        public AudioClip clip { get; set; }

        public void Play()
        {
            if (clip != null) m_end = Time.s_time + clip.length;
        }

        public void Stop() { m_end = -1; }

        public bool isPlaying { get { return isActiveAndEnabled && Time.s_time < m_end - 1e-4; } }
    }
}
