// Stand-in for UnityEngine.GUILayoutOption (Unity engine): a layout option of GUILayout; holds nothing here.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
    }
}
