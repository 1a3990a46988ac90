// Stand-in for UnityEngine.UI.Outline (Unity UI): a Shadow drawn on all four sides.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}
