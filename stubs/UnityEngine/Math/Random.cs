// Stand-in for Unity's UnityEngine.Random: seeded pseudo-random numbers (System.Random underneath).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_random = new System.Random();

        public static void InitState(int seed) { s_random = new System.Random(seed); }

        // max excluded (Unity's int Range); returns min when max <= min
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return s_random.Next(min, max);
        }

        // max included (Unity's float Range)
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // in [0, 1], both ends included
        public static float value
        {
            get { return (float)(s_random.Next(0, 16777217) / 16777216.0); }
        }
    }
}
