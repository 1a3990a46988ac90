// Stand-in for DG.Tweening.RotateMode (DOTween): Fast turns the shortest way.
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast
    }
}
