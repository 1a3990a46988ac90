// Stand-in for UnityEngine.EventSystems.IBeginDragHandler (Unity UI): gets the start of a drag.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
