// Stand-in for the engine's SceneManager (UnityEngine.SceneManagement).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string _activeName = "";

        // Takes effect at the end of the frame, through the builder the host registered.
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);

        public static Scene GetActiveScene() => new Scene { name = _activeName };
    }
}
