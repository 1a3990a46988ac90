// Stand-in for DG.Tweening.Tweener (DOTween): a tween of one value, from the start it reads when it starts to its end.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        private readonly Action _startup;
        private readonly Action<float> _apply;

        /// <summary>startup reads the start value; apply sets the value at progress p (0 start, 1 end, beyond 1 for incremental loops).</summary>
        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            _target = target;
            _duration = duration;
            _startup = startup;
            _apply = apply;
        }

        internal static Tweener Make(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = get(), p => set(start + (end - start) * p));
        }

        internal static Tweener Make(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = get(), p => set(start + (end - start) * p));
        }

        internal override void Startup()
        {
            if (_startup != null)
                _startup();
        }

        internal override void Apply(float from, float to, bool forward)
        {
            int loop;
            float local;
            Split(to, out loop, out local);
            if (_loopType == LoopType.Yoyo && loop % 2 == 1)
                local = _duration - local;
            float p = _duration > 0f ? Evaluate(_ease, local / _duration) : 1f;
            if (_loopType == LoopType.Incremental)
                p += loop;
            if (_apply != null)
                _apply(p);
        }

        internal override void RewindValues()
        {
            Apply(0f, 0f, false);
        }
    }
}
