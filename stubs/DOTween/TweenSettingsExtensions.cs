// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions: chained settings of tweens and sequence building.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_delay = delay; return t; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_ease = ease; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_onComplete = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.m_onUpdate = action; return t; }

        // the end value is added to the start value
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { t.m_isRelative = isRelative; return t; }

        // -1 = forever; each loop restarts from the start value
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.m_loops = loops; return t; }

        public static Sequence AppendInterval(this Sequence s, float interval) { s.AddInterval(interval); return s; }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.AddCallback(callback); return s; }
    }
}
