// Stand-in for Unity's UnityEngine.SceneManagement: scenes are builders registered by the host; a load happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineCore.activeScene };
        public static void LoadScene(string sceneName) { EngineCore.pendingScene = sceneName; }
    }
}
