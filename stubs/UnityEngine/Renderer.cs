// Stand-in for UnityEngine.Renderer (Unity engine): holds visibility and sorting; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
}
