// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity UI): one UI object under the pointer.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
