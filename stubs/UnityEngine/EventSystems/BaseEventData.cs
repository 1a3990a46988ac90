// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity UI): the data of a UI event.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
