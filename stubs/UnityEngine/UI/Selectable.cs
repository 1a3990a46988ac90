// Stand-in for UnityEngine.UI.Selectable (Unity UI): the base of UI controls; holds whether it takes input.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }
}
