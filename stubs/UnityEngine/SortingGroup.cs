// Stand-in for UnityEngine.Rendering.SortingGroup (Unity engine): holds the sorting of a group of renderers.
namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
}
