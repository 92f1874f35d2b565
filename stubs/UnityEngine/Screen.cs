// Stand-in for Unity's engine (UnityEngine.Screen): the screen size (1280x720).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }

        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }
}
