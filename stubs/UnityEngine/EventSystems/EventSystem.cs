// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): no pointer is ever over the UI, so raycasts hit nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        /// <summary>Always there, without a scene object.</summary>
        public static EventSystem current { get; set; } = new EventSystem();

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
        }
    }
}
