using UnityEngine.EventSystems;
namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/ScrollRectMultiTouchFix")]
    public class ScrollRectMultiTouchFix : ScrollRect
    {
        /// <summary>
        /// Holds the pointer id of the current drag, or the -100 sentinel when no drag is active.
        /// </summary>
        private int pid = -100;
        public event Callback<PointerEventData> OnBeginDragCallback;
        public event Callback<PointerEventData> OnEndDragCallback;
        public event Callback<PointerEventData> OnDragCallback;

        public override void OnBeginDrag(PointerEventData eventData)
        {
            pid = eventData.pointerId;
            base.OnBeginDrag(eventData);
            OnBeginDragCallback.SafeInvoke(eventData);
        }
        public override void OnDrag(PointerEventData eventData)
        {
            // Drag steps from any other pointer are dropped, so a second finger cannot move the
            // scroll view during a drag. Each callback fires after the base ScrollRect has handled
            // the event.
            if (pid == eventData.pointerId)
            {
                base.OnDrag(eventData);
                OnDragCallback.SafeInvoke(eventData);
            }
        }
        public override void OnEndDrag(PointerEventData eventData)
        {
            pid = -100;
            base.OnEndDrag(eventData);
            OnEndDragCallback.SafeInvoke(eventData);
        }
    }
}
