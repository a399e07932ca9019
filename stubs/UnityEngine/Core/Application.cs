// Stand-in for Unity's engine (UnityEngine): Application (paths, platform, reachability, log event, Quit, OpenURL).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { English = 10 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();
        public static event LogCallback logMessageReceived;
        public static event LowMemoryCallback lowMemory;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        static string s_dataPath, s_persistentPath;
        public static string dataPath => s_dataPath ??= FindDataPath();
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentPath == null)
                {
                    s_persistentPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(s_persistentPath)) s_persistentPath = Path.Combine(Path.GetTempPath(), "BoardKings", "persistent");
                    Directory.CreateDirectory(s_persistentPath);
                }
                return s_persistentPath;
            }
        }
        static string FindDataPath()
        {
            string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
            if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "src", "BoardKings.csproj"))) return Path.Combine(d.FullName, "src");
            return Path.GetFullPath(AppContext.BaseDirectory);
        }

        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always English here, whereas Unity reports the language of the operating system.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => UnityPlayer.InternetReachability;

        /// <summary>
        /// Unity closes the player; here the call only writes a line and sets
        /// UnityPlayer.QuitRequested.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); UnityPlayer.QuitRequested = true; }
        /// <summary>
        /// Only writes the link to the console; Unity opens it with the system's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + url);

        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
        public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;
        public static int levelCount => Engine.s_sceneNames.Count;
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }
}
