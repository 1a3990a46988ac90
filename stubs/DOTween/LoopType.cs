// Stand-in for DG.Tweening.LoopType (DOTween): how a loop follows the last.
namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }
}
