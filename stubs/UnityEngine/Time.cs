// Stand-in for Unity's engine (UnityEngine.Time): frame time, advanced by EngineHost.Frame.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        static float s_timeScale = 1f;
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static int s_frameCount;

        public static float deltaTime { get { return s_deltaTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float time { get { return (float)s_time; } }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }

        public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }

        internal static void Advance(float dt)
        {
            s_frameCount++;
            s_unscaledDeltaTime = dt;
            s_deltaTime = dt * s_timeScale;
            s_time += s_deltaTime;
            s_unscaledTime += dt;
        }

        internal static void Reset()
        {
            s_timeScale = 1f;
            s_time = s_unscaledTime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0f;
            s_frameCount = 0;
        }
    }
}
