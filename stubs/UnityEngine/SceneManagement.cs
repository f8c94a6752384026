// Stand-in of UnityEngine.SceneManagement: scenes are builders registered by the host (by name and
// build index); an asynchronous load reports progress up to 0.9 and waits there for
// allowSceneActivation, as Unity does.
using StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        internal static string activeSceneName;

        public static Scene GetActiveScene() => new Scene(activeSceneName);
        public static bool SetActiveScene(Scene scene) { if (!Host.IsSceneLoaded(scene.name)) return false; activeSceneName = scene.name; return true; }
        public static Scene GetSceneByName(string name) => new Scene(Host.IsSceneLoaded(name) ? name : null);

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Host.BeginSceneLoad(sceneName, mode, true); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(Host.SceneName(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Host.BeginSceneLoad(sceneName, mode, false);
        public static bool UnloadScene(string sceneName) => Host.UnloadScene(sceneName);
    }
}
