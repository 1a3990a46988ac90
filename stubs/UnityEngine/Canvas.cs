// Stand-in for UnityEngine.Canvas (Unity engine): the root of a UI; holds the camera it is drawn for and its sorting order.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public int sortingOrder;
    }
}
