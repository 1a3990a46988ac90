// Stand-in for UnityEngine.GUISkin (Unity engine): the styles of immediate-mode GUI.
namespace UnityEngine
{
    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle horizontalScrollbar = new GUIStyle();
    }
}
