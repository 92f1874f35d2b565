// Stand-in for Unity's engine (UnityEngine.Application): the platform facts the scripts read; OpenURL is logged.
namespace UnityEngine
{
    public static class Application
    {
        static NetworkReachability s_reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        // settable so the host or a test can take the network away
        public static NetworkReachability internetReachability
        {
            get { return s_reachability; }
            set { s_reachability = value; }
        }

        // Unity's default player-settings identifier
        public static string bundleIdentifier { get { return "com.Company.ProductName"; } }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }
}
