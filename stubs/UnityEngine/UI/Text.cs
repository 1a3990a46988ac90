// Stand-in for UnityEngine.UI.Text (Unity UI): holds the string shown; draws nothing.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text = "";
    }
}
