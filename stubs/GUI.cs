// Plain stand-in for UnityEngine (Unity cannot be had here): immediate-mode GUI state, hit-test space and recorded label text.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class GUIContent
    {
        public string text = "", tooltip = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text ?? ""; }
        public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip ?? ""; }
    }

    public class GUIStyle
    {
        /// <summary>
        /// Here the size is 10 per character plus 8 wide and always 20 high, whatever the font, so
        /// "play &gt;" gives (68, 20). Unity measures the text with the style's font and padding.
        /// </summary>
        public Vector2 CalcSize(GUIContent content) => new Vector2(10 * (content?.text?.Length ?? 0) + 8, 20);
    }

    public class GUISkin : Object
    {
        public GUIStyle[] customStyles;
        public GUISkin(int customStyleCount = 0)
        {
            customStyles = new GUIStyle[customStyleCount];
            for (int i = 0; i < customStyleCount; i++) customStyles[i] = new GUIStyle();
        }
    }

    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;
        static string tip = "";
        public static string tooltip { get => tip; set => tip = value ?? ""; }

        public static readonly List<string> drawnText = new();
        internal static readonly List<Vector2> groups = new();

        internal static void BeginFrame()
        {
            drawnText.Clear();
            groups.Clear();
            matrix = Matrix4x4.identity;
            tip = "";
            color = Color.white;
        }

        static void Text(string s) { if (!string.IsNullOrEmpty(s)) drawnText.Add(s); }

        /// <summary>
        /// Draws nothing here, unlike Unity, which renders the texture into the rect.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void Label(Rect position, string text) => Text(text);
        public static void Label(Rect position, string text, GUIStyle style) => Text(text);
        public static void Label(Rect position, GUIContent content, GUIStyle style) => Text(content?.text);
        public static void Box(Rect position, string text) => Text(text);
        public static void Box(Rect position, string text, GUIStyle style) => Text(text);

        public static void BeginGroup(Rect position) => groups.Add(new Vector2(position.x, position.y));
        public static void EndGroup() { if (groups.Count > 0) groups.RemoveAt(groups.Count - 1); }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            if (!Input.GetMouseButton(0)) return value;
            Vector2 m = GUIUtility.ScreenToGUIPoint(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
            if (!position.Contains(m)) return value;
            float t = Mathf.Clamp01((m.x - position.x) / position.width);
            return leftValue + (rightValue - leftValue) * t;
        }
    }

    public static class GUIUtility
    {
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint)
        {
            Vector3 p = GUI.matrix.inverse.MultiplyPoint3x4(new Vector3(screenPoint.x, screenPoint.y, 0));
            float x = p.x, y = p.y;
            foreach (var g in GUI.groups) { x -= g.x; y -= g.y; }
            return new Vector2(x, y);
        }
    }
}
