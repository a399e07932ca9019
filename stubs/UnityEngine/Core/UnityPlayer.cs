// Stand-in for Unity's engine (UnityEngine): UnityPlayer, the stand-in's own entry for the host: scenes to build, frames to step,
// the device's keys (down for one frame), the application going to the background and back (focus and pause messages), the
// local notifications that the device keeps scheduled, where the host's pointer touches the screen (Input.mousePosition), and the device's network (the host may take it off, as the device's
// airplane mode: Application.internetReachability).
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
        public static void PressKey(KeyCode key)
        {
            Input.s_pressed.Add(key);
            try { Frame(); }
            finally { Input.s_pressed.Remove(key); }
        }
        public static void Pause(bool paused)
        {
            Engine.Broadcast("OnApplicationFocus", !paused);
            Engine.Broadcast("OnApplicationPause", paused);
        }
        public static iOS.LocalNotification[] ScheduledLocalNotifications => iOS.NotificationServices.s_Scheduled.ToArray();
        public static Vector3 PointerPosition { get; set; }
        public static bool QuitRequested { get; internal set; }
        public static GameObject[] Roots => Engine.SceneRoots().ToArray();
        public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void Reset() { QuitRequested = false; PointerPosition = Vector3.zero; InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; Engine.Reset(); }
    }
}
