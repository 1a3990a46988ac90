// Stand-in for DG.Tweening.Ease (DOTween): the eases the game names, with DOTween's numbers (data stores them).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear = 1,
        InSine = 2,
        OutSine = 3,
        OutQuad = 6,
        InCubic = 8,
        OutCubic = 9,
        InBack = 26,
        OutBack = 27,
        OutBounce = 30
    }
}
