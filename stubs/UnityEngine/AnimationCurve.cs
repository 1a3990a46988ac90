// Stand-in for UnityEngine.AnimationCurve (Unity engine): straight lines between keys; linear 0 to 1 unless keys are given.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = { new Keyframe(0f, 0f), new Keyframe(1f, 1f) };

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys.Length > 0)
            {
                this.keys = keys;
            }
        }

        public float Evaluate(float time)
        {
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time < keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    // Key tangents are ignored, unlike Unity, which eases between keys along them;
                    // here keys (0,0) and (2,4) give 2 at time 1.
                    return a.value + (keys[i].value - a.value) * (time - a.time) / (keys[i].time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
