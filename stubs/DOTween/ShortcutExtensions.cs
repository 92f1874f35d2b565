// Stand-in for DOTween's DG.Tweening.ShortcutExtensions: Transform tweens (move, scale, rotate, punch) and DOKill.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut builds a Tweener whose startup lambda reads the current value only once the
    /// delay has passed, and with SetRelative adds endValue to that reading; progress is applied
    /// linearly without clamping. DORotate wraps each Euler difference into -180..180, e.g. 350
    /// becomes -10. Punch with vibrato 10 over 0.5 s gives n = 5 points: swings 1, -0.8, 0.6, -0.4
    /// times punch, then zero.
    /// </summary>
    public static class ShortcutExtensions
    {
        // kills the tweens whose target is that component; with complete, they first jump to their end (OnComplete runs)
        public static void DOKill(this Component target, bool complete = false)
        {
            foreach (Tween t in DOTween.TweensOf(target))
            {
                if (!t.m_active) continue;
                if (complete) t.Complete();
                t.m_active = false;
            }
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        // tweens the world rotation's Euler angles; Fast takes the shortest way unless relative
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = Vector3.zero, change = Vector3.zero;
            Tweener t = null;
            t = new Tweener(target, duration, () =>
            {
                from = target.rotation.eulerAngles;
                change = t.m_isRelative ? endValue : endValue - from;
                if (!t.m_isRelative)
                    change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
            }, p => target.rotation = Quaternion.Euler(from + change * p));
            return t;
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Punch(target, () => target.localPosition, v => target.localPosition = v, punch, duration, vibrato, elasticity);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Punch(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity);
        }

        internal static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero, to = endValue;
            Tweener t = null;
            t = new Tweener(target, duration, () =>
            {
                from = get();
                to = t.m_isRelative ? from + endValue : endValue;
            }, p => set(Vector3.LerpUnclamped(from, to, p)));
            return t;
        }

        internal static Tweener To(object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            float from = 0f, to = endValue;
            Tweener t = null;
            t = new Tweener(target, duration, () =>
            {
                from = get();
                to = t.m_isRelative ? from + endValue : endValue;
            }, p => set(from + (to - from) * p));
            return t;
        }

        // shakes away from the start and back: n = vibrato * duration swings (at least 2), each weaker than the last,
        // those against the punch scaled by elasticity; ends at the start value
        static Tweener Punch(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[n];
            for (int i = 0; i < n - 1; i++)
                points[i] = punch * (1f - (float)i / n) * (i % 2 == 0 ? 1f : -Mathf.Clamp01(elasticity));
            points[n - 1] = Vector3.zero;

            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = get(), p =>
            {
                float seg = Mathf.Clamp(p, 0f, 1f) * n;
                int i = Math.Min((int)seg, n - 1);
                Vector3 a = i == 0 ? Vector3.zero : points[i - 1];
                set(start + Vector3.LerpUnclamped(a, points[i], seg - i));
            });
        }

        static float Shortest(float angle)
        {
            angle %= 360f;
            if (angle > 180f) angle -= 360f;
            else if (angle < -180f) angle += 360f;
            return angle;
        }
    }
}
