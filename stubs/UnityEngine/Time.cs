// Stand-in for Unity's engine (UnityEngine.Time): frame time, advanced by EngineHost.Frame.
namespace UnityEngine
{
    public static class Time
    {
        static float s_timeScale = 1f;
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static float s_deltaTime;
        internal static int s_frameCount;

        public static float deltaTime { get { return s_deltaTime; } }
        public static float time { get { return (float)s_time; } }

        public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }

        internal static void Advance(float dt)
        {
            s_frameCount++;
            s_deltaTime = dt * s_timeScale;
            s_time += s_deltaTime;
            s_unscaledTime += dt;
        }

        internal static void Reset()
        {
            s_timeScale = 1f;
            s_time = s_unscaledTime = 0;
            s_deltaTime = 0f;
            s_frameCount = 0;
        }
    }
}
