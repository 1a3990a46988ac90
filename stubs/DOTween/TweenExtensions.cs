// Stand-in for DG.Tweening.TweenExtensions (DOTween): controlling a tween once made; a null tween is left alone, as DOTween does.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Plays on in the current direction, unless already at that end.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null)
                return t;
            if (t._backwards ? !t._rewound : !t._complete)
                t._playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null)
                return t;
            t._playing = false;
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            if (t == null)
                return;
            t._backwards = false;
            t.Play();
        }

        /// <summary>Plays back to the start, where onRewind fires.</summary>
        public static void PlayBackwards(this Tween t)
        {
            if (t == null)
                return;
            t._backwards = true;
            t.Play();
        }

        /// <summary>Back to the start (its delay again unless includeDelay is false) and playing forward.</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t == null)
                return;
            if (changeDelayTo >= 0f)
                t._delay = changeDelayTo;
            t._elapsedDelay = includeDelay ? 0f : t._delay;
            t._backwards = false;
            t.Rewind();
            t._playing = t._active;
        }

        /// <summary>Jumps to the end, firing onComplete; infinite loops have no end.</summary>
        public static void Complete(this Tween t)
        {
            if (t == null)
                return;
            if (t._loops < 0)
                return;
            t._elapsedDelay = t._delay;
            t.MoveTo(t.FullDuration, true);
        }

        /// <summary>Jumps to time position to (seconds, loops included), then plays only if andPlay.</summary>
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null)
                return;
            t._elapsedDelay = t._delay;
            t._playing = andPlay;
            t.MoveTo(to, to >= t._position);
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null)
                return;
            if (complete)
                t.Complete();
            t.Die();
        }

        /// <summary>The length in seconds with its loops, delay excluded.</summary>
        public static float Duration(this Tween t)
        {
            return t.FullDuration;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t._active && t._playing;
        }
    }
}
