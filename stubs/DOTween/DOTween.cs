// Stand-in for DG.Tweening.DOTween (DOTween): making tweens and sequences, and killing tweens by target.
namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>The stand-in needs no setup.</summary>
        public static void Init()
        {
        }

        /// <summary>A virtual tween: setter gets the value from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(null, duration, null, p => setter(startValue + (endValue - startValue) * p));
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>Kills the running tweens (not those inside sequences) whose target is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in TweenEngine.Tweens.ToArray())
            {
                if (t._active && ReferenceEquals(t._target, targetOrId))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }
    }
}
