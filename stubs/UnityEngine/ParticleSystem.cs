// Stand-in for Unity's engine (UnityEngine.ParticleSystem): play state, start speed, duration, emission rate and
// bursts kept as values; no particles are simulated.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        float m_Duration = 5f;
        bool m_Loop = true;
        float m_StartSpeed = 5f;
        float m_Rate = 10f;
        Burst[] m_Bursts = new Burst[0];
        [NonSerialized] bool m_playing;
        [NonSerialized] double m_start;

        // Unity sets these in the inspector (duration is read-only to scripts there)
        public float duration { get { return m_Duration; } set { m_Duration = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }

        // a looping system plays until stopped, a one-shot one for its duration
        public bool isPlaying
        {
            get { return m_playing && (m_Loop || Time.s_time - m_start < m_Duration - 1e-4); }
        }

        // with the systems below it, as Unity does
        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.m_playing = true;
                ps.m_start = Time.s_time;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.m_playing = false;
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public MinMaxCurve rate { get { return m_System.m_Rate; } set { m_System.m_Rate = value.constant; } }

            public void SetBursts(Burst[] bursts) { m_System.m_Bursts = (Burst[])bursts.Clone(); }
        }

        public struct Burst
        {
            public Burst(float time, short count)
            {
                this.time = time;
                minCount = maxCount = count;
            }

            public float time { get; set; }
            public short minCount { get; set; }
            public short maxCount { get; set; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }
}
