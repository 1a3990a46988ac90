// Stand-in for UnityEngine.EventSystems.IPointerUpHandler (Unity UI): gets a pointer release.
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
