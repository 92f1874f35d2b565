// Stand-in for Unity's engine (UnityEngine.AudioSource): plays nothing, but is playing for its clip's length.
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] double m_end = -1;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        public void Play()
        {
            if (clip != null) m_end = Time.s_time + clip.length;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) m_end = Math.Max(m_end, Time.s_time + clip.length);
        }

        public void Stop() { m_end = -1; }

        public bool isPlaying
        {
            get { return m_end >= 0 && isActiveAndEnabled && (loop || Time.s_time < m_end - 1e-4); }
        }
    }
}
