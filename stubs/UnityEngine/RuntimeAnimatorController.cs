// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): the clips an Animator can play.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }
}
