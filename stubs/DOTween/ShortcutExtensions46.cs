// Stand-in for DOTween's DG.Tweening.ShortcutExtensions46: UI tweens (CanvasGroup and Graphic fades, Image fill).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Fades and fills go through ShortcutExtensions.To; DOFillAmount clamps its end value to 0..1;
    /// Graphic fades keep RGB.
    /// </summary>
    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.To(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.To(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.To(target, () => target.fillAmount, f => target.fillAmount = f, Mathf.Clamp01(endValue), duration);
        }
    }
}
