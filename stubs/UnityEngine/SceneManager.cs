// Stand-in for Unity's SceneManager (UnityEngine is not here): scene loads become placeholder scenes built by the host's builder.
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// GetSceneByName returns a scene with any name given, unlike Unity, which returns an invalid
    /// scene for a name that isn't loaded.
    /// </summary>
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => name != null && Engine.IsLoaded(name);
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.CurrentScene };
        public static Scene GetSceneByName(string name) => new Scene { name = name };
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestScene(sceneName, mode, null, false);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, LoadSceneMode.Single, op, false);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, LoadSceneMode.Single, op, true);
            return op;
        }
    }
}
