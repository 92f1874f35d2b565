// Stand-in for Unity's engine (UnityEngine.Time): frame time, advanced by EngineHost.Frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static float s_deltaTime;
        internal static int s_frameCount;

        /// <summary>
        /// Unity also exposes time and frameCount; here they stay internal.
        /// </summary>
        public static float deltaTime { get { return s_deltaTime; } }

        internal static void Advance(float dt)
        {
            s_frameCount++;
            s_deltaTime = dt;
            s_time += dt;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_deltaTime = 0f;
            s_frameCount = 0;
        }
    }
}
