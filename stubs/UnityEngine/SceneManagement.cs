// Stand-in for the Unity engine: scenes, loaded through the builders registered with PlayerLoop.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName ?? ""; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { sceneName = PlayerLoop.activeScene }; }
        public static void LoadScene(string sceneName) { PlayerLoop.pendingScene = sceneName; }
    }
}
