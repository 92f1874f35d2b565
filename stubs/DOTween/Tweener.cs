// Stand-in for DOTween's DG.Tweening.Tweener: a tween of one value of a target, between its start and end values.
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        readonly Action m_startup;     // captures the start value (and the end value if relative)
        readonly Action<float> m_apply; // sets the value at an eased progress (0 = start, 1 = end)

        internal Tweener(object target, float duration, Action startup, Action<float> apply) : base(target, duration)
        {
            m_startup = startup;
            m_apply = apply;
        }

        internal override void Startup() { m_startup(); }

        internal override void ApplyAt(float pos)
        {
            m_apply(m_duration > 0f ? EaseManager.Evaluate(m_ease, pos / m_duration) : 1f);
        }
    }
}
