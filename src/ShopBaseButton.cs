/*
 * Pops a shop button in from 0.7 scale to full size with an overshoot ease, delayed by its slot in
 * a four-column grid.
 */
using DG.Tweening;
using UnityEngine;

public class ShopBaseButton : MonoBehaviour
{
    private static readonly float ShowDelayBetweenColumn = 0.08F;
    private static readonly float ShowDelayBetweenRow = 0.05F;
    private static readonly float ShowDuration = 0.6F;
    private static readonly float ShowScaleSize = 0.7F;

    private float _showDelay;

    public void PlayShow()
    {
        transform.SetScaleXY(ShowScaleSize);    //점프 연출용.
        transform.DOScale(1, ShowDuration).SetDelay(_showDelay)
            .SetEase(DG.Tweening.Ease.OutBack);
    }

    public void SetShowDelay(int index)
    {
        // Index 6 sits in column 2, row 1, so the delay is 0.08*2 + 0.05*1 = 0.21 s.
        _showDelay = ShowDelayBetweenColumn * (index % 4) + (index / 4) * ShowDelayBetweenRow;
    }
}
