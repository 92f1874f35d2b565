// Stand-in for Unity's engine (UnityEngine.SceneManagement.SceneManager): loads a scene that the host registered.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
    }
}
