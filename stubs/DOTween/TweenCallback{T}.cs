// Stand-in for DG.Tweening.TweenCallback<T> (DOTween): a tween callback given a value.
namespace DG.Tweening
{
    public delegate void TweenCallback<in T>(T value);
}
