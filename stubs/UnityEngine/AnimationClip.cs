// Stand-in for UnityEngine.AnimationClip (Unity engine): a clip's name (Object.name) and length in seconds.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }
}
