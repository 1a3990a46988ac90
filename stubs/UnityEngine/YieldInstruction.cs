// Stand-in for UnityEngine.YieldInstruction (Unity engine): base of what a coroutine yields.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
