// Stand-in for Unity's immediate-mode GUI: labels and boxes are written out as text; a button is pressed when the host pressed its label.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyle
    {
        public int fontSize;
        public bool wordWrap;
        public TextAnchor alignment;
    }

    public class GUISkin : Object
    {
        public GUIStyle button = new GUIStyle(), label = new GUIStyle(), textField = new GUIStyle(), box = new GUIStyle();
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static bool Button(Rect position, string text) => EngineHost.GuiButton(text);
        public static void Label(Rect position, string text) => EngineHost.GuiText(text);
    }

    public static class GUILayout
    {
        static readonly GUILayoutOption option = new GUILayoutOption();
        public static GUILayoutOption Width(float w) => option;
        public static GUILayoutOption Height(float h) => option;
        public static GUILayoutOption MinWidth(float w) => option;
        public static GUILayoutOption MaxWidth(float w) => option;
        public static GUILayoutOption MinHeight(float h) => option;
        public static bool Button(string text, params GUILayoutOption[] options) => EngineHost.GuiButton(text);
        public static void Label(string text, params GUILayoutOption[] options) => EngineHost.GuiText(text);
        public static void Box(string text, params GUILayoutOption[] options) => EngineHost.GuiText(text);
        /// <summary>
        /// Returns the text unchanged, since nothing is typed here; Unity returns the text as the
        /// user edited it.
        /// </summary>
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
    }
}
