// Stand-in for UnityEngine.GUIStyle (Unity engine): the look of an immediate-mode GUI element.
namespace UnityEngine
{
    public class GUIStyle
    {
        public static GUIStyle none { get; } = new GUIStyle();

        public GUIStyleState normal = new GUIStyleState();
        public FontStyle fontStyle;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            normal.background = other.normal.background;
            fontStyle = other.fontStyle;
        }
    }
}
