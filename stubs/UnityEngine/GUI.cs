// Stand-in for UnityEngine.GUI (Unity engine): immediate-mode GUI, never drawn here; no button is ever clicked.
namespace UnityEngine
{
    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();

        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
    }
}
