// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine): the state an Animator last played.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int _nameHash;

        public AnimatorStateInfo(int nameHash)
        {
            _nameHash = nameHash;
        }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == _nameHash;
        }
    }
}
