// Stand-in for DOTween's DG.Tweening.DOTween: creates sequences and runs every live tween on the engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> s_tweens = new List<Tween>();

        static DOTween()
        {
            EngineHost.onFrame += Update;
            EngineHost.onReset += () => s_tweens.Clear();
        }

        public static Sequence Sequence() { return new Sequence(); }

        internal static void Add(Tween t) { s_tweens.Add(t); }

        // live tweens whose target is that object
        internal static List<Tween> TweensOf(object target)
        {
            return s_tweens.FindAll(t => t.m_active && t.m_target == target);
        }

        // advances every live tween by this frame's deltaTime; a tween whose target was destroyed is dropped
        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (!t.m_active) continue;
                if (t.m_target is Object target && target == null)
                {
                    t.m_active = false;
                    continue;
                }
                t.Update(dt);
            }
            s_tweens.RemoveAll(t => !t.m_active);
        }
    }
}
