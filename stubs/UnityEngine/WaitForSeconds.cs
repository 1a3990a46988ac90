// Stand-in for UnityEngine.WaitForSeconds (Unity engine): resumes a coroutine after seconds of scaled time.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }
}
