// Stand-in for DG.Tweening.TweenCallback (DOTween): a tween callback without arguments.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
