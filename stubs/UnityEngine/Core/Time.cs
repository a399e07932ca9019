// Stand-in for Unity's engine (UnityEngine): Time, driven by the frame loop (UnityPlayer.Frame).
namespace UnityEngine
{
    public static class Time
    {
        static float s_timeScale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        /// <summary>
        /// The stub returns the current frame's deltaTime unchanged, unlike Unity, where this is a
        /// smoothed average of recent frame times.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        internal static float fixedTime { get; set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => s_timeScale; set => s_timeScale = value < 0f ? 0f : value; }
    }
}
