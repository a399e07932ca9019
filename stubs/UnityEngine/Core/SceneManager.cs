// Stand-in for Unity's engine (UnityEngine.SceneManagement): scenes are what the host registered with UnityPlayer.RegisterScene.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    /// <summary>
    /// Carries only a handle, a name and a buildIndex, unlike Unity's Scene, which also has members
    /// such as isLoaded, IsValid and GetRootGameObjects.
    /// </summary>
    public struct Scene
    {
        readonly int m_handle;
        internal Scene(int handle) { m_handle = handle; }
        public string name => Engine.Info(m_handle)?.name;
        public int buildIndex => Engine.Info(m_handle)?.index ?? -1;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.ActiveSceneHandle);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode, null);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Engine.QueueLoad(sceneName, mode, op);
            return op;
        }
        static string NameOf(int index) => index >= 0 && index < Engine.s_sceneNames.Count ? Engine.s_sceneNames[index] : null;
    }
}
