// Stand-in for UnityEngine.UI.HorizontalLayoutGroup (Unity UI): children in a row.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
