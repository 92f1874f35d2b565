// Stand-in for Unity's engine (UnityEngine.Animation): legacy clips by name; a played clip is playing until its
// length has passed in frame time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        AnimationClip m_Clip;
        Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
        [NonSerialized] AnimationClip m_playing;
        [NonSerialized] double m_start;

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

        public void AddClip(AnimationClip clip, string newName) { m_Clips[newName] = clip; }

        public AnimationClip GetClip(string name)
        {
            AnimationClip c;
            return m_Clips.TryGetValue(name, out c) ? c : null;
        }

        public bool Play() { return Start(m_Clip); }

        public bool Play(string animation) { return Start(GetClip(animation)); }

        bool Start(AnimationClip c)
        {
            if (c == null) return false;
            m_playing = c;
            m_start = Time.s_time;
            return true;
        }

        public bool isPlaying
        {
            // Playing ends once the clip's length has passed, whatever its wrap mode; in Unity a
            // looping clip plays on until stopped.
            get { return m_playing != null && isActiveAndEnabled && Time.s_time - m_start < m_playing.length - 1e-4; }
        }

        public void Stop() { m_playing = null; }
    }
}
