// Stand-in for DOSetter<T> (DOTween): sets the value a DOTween.To tween computes.
namespace DG.Tweening
{
    public delegate void DOSetter<in T>(T pNewValue);
}
