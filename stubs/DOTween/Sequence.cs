// Stand-in for DOTween's DG.Tweening.Sequence: a timeline of intervals and callbacks.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        readonly List<float> m_times = new List<float>();
        readonly List<TweenCallback> m_callbacks = new List<TweenCallback>();
        int m_next;   // first callback not yet fired in this loop

        internal Sequence() : base(null, 0f) { }

        internal void AddInterval(float interval) { m_duration += interval; }

        internal void AddCallback(TweenCallback callback)
        {
            m_times.Add(m_duration);
            m_callbacks.Add(callback);
        }

        internal override void ApplyAt(float pos)
        {
            while (m_next < m_callbacks.Count && m_times[m_next] <= pos)
            {
                m_next++;
                Fire(m_callbacks[m_next - 1]);
            }
        }

        internal override void Restart() { m_next = 0; }
    }
}
