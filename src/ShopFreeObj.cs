/*
 * Pulses its object's scale toward 1.1 and back every 0.3 seconds, looping forever, and kills that
 * tween when the object is destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopFreeObj : MonoBehaviour
{
    private static readonly float ScaleFactor = 1.1F;
    private static readonly float ScaleDuration = 0.3F;

    private Tween _tween;

    private void Start()
    {
        _tween = transform.DOScale(ScaleFactor, ScaleDuration)
            .SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.Linear)
            ;
    }

    private void OnDestroy()
    {
        _tween.SafeKill();
    }
}
