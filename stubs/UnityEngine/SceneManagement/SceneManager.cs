// Stand-in for the engine's SceneManager (UnityEngine.SceneManagement).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame, through the builder the host registered.
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
    }
}
