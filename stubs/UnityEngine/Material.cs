// Stand-in for UnityEngine.Material (Unity engine): holds the float properties the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public void SetFloat(int nameID, float value)
        {
            _floats[nameID] = value;
        }

        public float GetFloat(int nameID)
        {
            float value;
            _floats.TryGetValue(nameID, out value);
            return value;
        }
    }
}
