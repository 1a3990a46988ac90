// Stand-in for DG.Tweening.TweenParams (DOTween): settings kept apart and given to tweens with SetAs.
namespace DG.Tweening
{
    public class TweenParams
    {
        internal Ease _ease = Ease.OutQuad;
        internal TweenCallback _onComplete;
        internal TweenCallback _onUpdate;

        public TweenParams SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public TweenParams OnComplete(TweenCallback action)
        {
            _onComplete = action;
            return this;
        }

        public TweenParams OnUpdate(TweenCallback action)
        {
            _onUpdate = action;
            return this;
        }
    }
}
