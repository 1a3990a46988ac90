// Stand-in for UnityEngine.TouchPhase (Unity engine): where a touch is in its life.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Ended,
        Canceled
    }
}
