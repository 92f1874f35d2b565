// Stand-in for DOTween's easing functions (DG.Tweening.Core.Easing.EaseManager): progress 0..1 to eased progress.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Computes each curve in closed form; InExpo returns 0 at or below t = 0.
    /// </summary>
    internal static class EaseManager
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutBounce: return OutBounce(t);
                default: return t * (2f - t); // OutQuad, DOTween's default ease
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
