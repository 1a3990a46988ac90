// Stand-in for UnityEngine.UI.Button (Unity UI): onClick runs its listeners on Invoke().
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>Each button has its own; listeners added at run time are not copied by Instantiate.</summary>
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
