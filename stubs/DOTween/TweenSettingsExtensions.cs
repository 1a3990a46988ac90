// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): the chained settings of a tween and the building of sequences.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // Here and in the other settings methods, a null tween throws, unlike DOTween, which
            // hands a null or killed tween back unchanged.
            t._ease = ease;
            return t;
        }

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t._loops = loops;
            t._loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t._autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t._delay = delay;
            return t;
        }

        /// <summary>true runs the tween on unscaled time, so it keeps moving while the game is paused.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t._independentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>The object DOTween.Kill(target) finds the tween by.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t._target = target;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            // This stub copies only ease, onComplete and onUpdate, unlike DOTween's SetAs, which
            // also sets loops, delay, target and the other callbacks.
            t._ease = tweenParams._ease;
            t.onComplete = tweenParams._onComplete;
            t._onUpdate = tweenParams._onUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onKill = action;
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onRewind = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(s._duration, t, null);
            return s;
        }

        /// <summary>Starts with the last tween, interval or callback added.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(s._lastAt, t, null);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.Add(atPosition, t, null);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s._lastAt = s._duration;
            s._duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s._duration, null, callback);
            return s;
        }
    }
}
