// Stand-in for the Unity engine: immediate-mode GUI and gizmos that keep their values and draw nothing.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; alignment = other.alignment; normal.textColor = other.normal.textColor; } }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        /// <summary>
        /// Always false, unlike Unity, where it is true on the frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
        public static void Box(Rect position, string text) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
