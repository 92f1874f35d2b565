// Stand-in for Unity's engine (UnityEngine.Screen): the screen size (1280x720 unless SetResolution changes it).
namespace UnityEngine
{
    public static class Screen
    {
        internal const int DefaultWidth = 1280;
        internal const int DefaultHeight = 720;

        static int s_width = DefaultWidth;
        static int s_height = DefaultHeight;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = s_width, height = s_height, refreshRate = 60 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_width = width;
            s_height = height;
        }
    }
}
