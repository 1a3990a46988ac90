// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup (Unity UI): holds the spacing between children; lays out nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
    {
        public float spacing;
    }
}
