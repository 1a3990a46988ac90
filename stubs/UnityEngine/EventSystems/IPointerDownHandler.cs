// Stand-in for UnityEngine.EventSystems.IPointerDownHandler (Unity UI): gets a pointer press.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
