// Stand-in for UnityEngine.Coroutine (Unity engine): a routine run by the engine loop, resumed by what it yields.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal object _wait;
        internal double _resumeAt;
        internal int _steppedFrame;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }
    }
}
