// Stand-in for DG.Tweening.DOVirtual (DOTween): tweens that drive no object, only callbacks.
namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return DOTween.To(x => onVirtualUpdate(x), from, to, duration);
        }

        /// <summary>Calls callback after delay seconds, by default on unscaled time.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return new Tweener(null, delay, null, null).SetEase(Ease.Linear).OnComplete(callback).SetUpdate(ignoreTimeScale);
        }
    }
}
