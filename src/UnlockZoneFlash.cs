/*
 * Plays a one-off flash on a set of images. A linear 0 to 1 tween is mapped through the curve, and
 * the result is written to each image material's _FlashAmount.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UnlockZoneFlash : MonoBehaviour
{
    [SerializeField] private float _duration;
    [SerializeField] private AnimationCurve _curve;
    [SerializeField] private Image[] _images;
    private Tween _tween;

    private static int ProID_FlashAmount = Shader.PropertyToID("_FlashAmount");

    public void PlayFlash()
    {
        // The tween's own progress stays linear; the curve alone shapes how the flash rises and
        // falls.
        _tween = DOVirtual.Float(0, 1, _duration, x =>
        {
            float value = _curve.Evaluate(x);
            for (int i = 0; i < _images.Length; i++)
            {
                _images[i].material.SetFloat(ProID_FlashAmount, value);
            }
        }).SetEase(Ease.Linear);
    }

    private void OnDestroy()
    {
        _tween.SafeKill();
    }
}
