// Stand-in for Unity's engine (UnityEngine): the device has no input (no touches, the mouse where the host's last tap was; a key only in
// the frame the host presses it: the device's back key is Escape) and a 1080x1920 screen.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27, D = 100, F = 102, G = 103, P = 112, T = 116, Y = 121 }

    public class Gyroscope
    {
        internal Gyroscope() { }
        public bool enabled { get; set; }
    }

    public static class Input
    {
        static readonly Gyroscope s_Gyro = new Gyroscope();
        public static Vector3 mousePosition { get { return UnityPlayer.PointerPosition; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static Gyroscope gyro { get { return s_Gyro; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        internal static readonly System.Collections.Generic.HashSet<KeyCode> s_pressed = new System.Collections.Generic.HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return s_pressed.Contains(key); }
        /// <summary>
        /// Always false, even in the frame after the host's key press; Unity reports true in the
        /// frame a key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// The new size takes effect at once and fullscreen is ignored; Unity applies the change
        /// only once the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public class TouchScreenKeyboard
    {
        TouchScreenKeyboard(string text) { this.text = text; }
        public string text { get; set; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return new TouchScreenKeyboard(text); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return System.Environment.OSVersion.ToString(); } }
        public static string deviceModel { get { return "PC"; } }
        public static bool SupportsTextureFormat(TextureFormat format) { return format == TextureFormat.ARGB32 || format == TextureFormat.RGBA32 || format == TextureFormat.RGB24 || format == TextureFormat.RGBAFloat; }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }

    public static class QualitySettings
    {
        static int s_Level;
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { s_Level = index; }
    }

}
