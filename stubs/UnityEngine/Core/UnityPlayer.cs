// Stand-in for Unity's engine (UnityEngine): UnityPlayer, the stand-in's own entry for the host: scenes to build, frames to step,
// and the device's network (the host may take it off, as the device's airplane mode: Application.internetReachability).
using System;
using System.Linq;

namespace UnityEngine
{
    public static class UnityPlayer
    {
        public static float FrameTime { get; set; } = 1f / 30f;

        public static void RegisterScene(string sceneName, Action build)
        {
            if (!Engine.s_sceneNames.Contains(sceneName)) Engine.s_sceneNames.Add(sceneName);
            Engine.s_sceneBuilds[sceneName] = build;
        }
        public static void LoadScene(string sceneName) => Engine.LoadNow(sceneName, SceneManagement.LoadSceneMode.Single);
        public static void Frame() => Engine.Frame(FrameTime);
        public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(FrameTime); }
        public static bool QuitRequested { get; internal set; }
        public static GameObject[] Roots => Engine.SceneRoots().ToArray();
        public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void Reset() { QuitRequested = false; InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; Engine.Reset(); }
    }
}
