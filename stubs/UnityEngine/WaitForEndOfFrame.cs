// Stand-in for UnityEngine.WaitForEndOfFrame (Unity engine): resumes a coroutine after LateUpdate.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
