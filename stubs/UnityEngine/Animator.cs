// Stand-in for UnityEngine.Animator (Unity engine): records the parameters set and the state last played; nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        private readonly Dictionary<int, float> _parameters = new Dictionary<int, float>();
        private int _stateHash;

        /// <summary>Unity's string hash: the same number for the same name (FNV-1a here).</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        public void SetTrigger(int id) { _parameters[id] = 1f; }
        public void SetBool(int id, bool value) { _parameters[id] = value ? 1f : 0f; }
        public void SetInteger(int id, int value) { _parameters[id] = value; }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _stateHash = stateNameHash;
        }

        /// <summary>Back to the default state, with every parameter cleared.</summary>
        public void Rebind()
        {
            _parameters.Clear();
            _stateHash = 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_stateHash);
        }
    }
}
