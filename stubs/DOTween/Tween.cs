// Stand-in for DOTween's DG.Tweening.Tween: base of tweens and sequences (delay, loops, callbacks, the update step).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object m_target;
        internal float m_duration;
        internal float m_delay;
        internal float m_delayElapsed;
        internal float m_position;       // time inside the current loop
        internal int m_loops = 1;        // -1 = forever
        internal int m_completedLoops;
        internal bool m_isRelative;
        internal Ease m_ease = Ease.OutQuad;
        internal TweenCallback m_onUpdate;
        internal TweenCallback m_onComplete;
        internal bool m_started;
        internal bool m_active = true;

        protected Tween(object target, float duration)
        {
            m_target = target;
            m_duration = duration;
            DOTween.Add(this);
        }

        // reads the start values once the delay has passed
        internal virtual void Startup() { }

        // puts the tween at time pos (0..duration) of the current loop
        internal abstract void ApplyAt(float pos);

        // called when a loop ends and the next one starts over
        internal virtual void Restart() { }

        internal void Update(float dt)
        {
            if (!m_started)
            {
                m_delayElapsed += dt;
                if (m_delayElapsed < m_delay) return;
                dt = m_delayElapsed - m_delay;
                m_started = true;
                Startup();
            }
            m_position += dt;
            while (m_position >= m_duration)
            {
                if (m_duration <= 0f || (m_loops >= 0 && m_completedLoops + 1 >= m_loops))
                {
                    Finish();
                    return;
                }
                ApplyAt(m_duration);
                m_completedLoops++;
                m_position -= m_duration;
                Restart();
            }
            ApplyAt(m_position);
            Fire(m_onUpdate);
        }

        // jumps to the end, then OnComplete (no effect on endless loops, as in DOTween)
        internal void Complete()
        {
            if (!m_active || m_loops < 0) return;
            if (!m_started)
            {
                m_started = true;
                Startup();
            }
            Finish();
        }

        // DOTween's safe mode: an exception in a callback is logged and the other tweens go on
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        void Finish()
        {
            m_position = m_duration;
            ApplyAt(m_duration);
            Fire(m_onUpdate);
            m_active = false;
            Fire(m_onComplete);
        }
    }
}
