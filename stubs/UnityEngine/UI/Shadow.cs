// Stand-in for UnityEngine.UI.Shadow (Unity UI): holds the colour of a graphic's drop shadow.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
