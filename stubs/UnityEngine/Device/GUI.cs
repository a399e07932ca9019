// Stand-in for Unity's engine (UnityEngine): immediate-mode GUI and gizmos draw nothing; buttons are never pressed.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void Box(Rect position, string text) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        /// <summary>
        /// Returns the value passed in, so a toggle never flips here; Unity returns the new state
        /// after the toggle is clicked.
        /// </summary>
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
        public static void BeginVertical(string style, params GUILayoutOption[] options) { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
    }
}
