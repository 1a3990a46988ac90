// Stand-in for UnityEngine.RuntimePlatform (Unity engine): the platforms the game tells apart (Unity's numbers).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }
}
