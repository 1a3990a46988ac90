// Stand-in for UnityEngine.GUIStyleState (Unity engine): the look of a GUI element in one state.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture2D background;
    }
}
