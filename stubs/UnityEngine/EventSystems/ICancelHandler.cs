// Stand-in for UnityEngine.EventSystems.ICancelHandler (Unity UI): gets a cancel.
namespace UnityEngine.EventSystems
{
    public interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }
}
