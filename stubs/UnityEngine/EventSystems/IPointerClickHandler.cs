// Stand-in for UnityEngine.EventSystems.IPointerClickHandler (Unity UI): gets a click.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
