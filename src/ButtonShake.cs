using DG.Tweening;
using UnityEngine;

/// <summary>
/// Wobbles the object about z to show that a tap was refused.
/// </summary>
public class ButtonShake : MonoBehaviour
{
    private static readonly float ShakeAngle = 10f;
    private static readonly float ShakeDuration = 0.05f;

    private Tween _shakeTween;

    public void ManualShake()
    {
        _shakeTween.SafeKill();
        transform.localRotation = Quaternion.identity;
        // Four yoyo legs: out, back, out, back, so it ends where it began.
        _shakeTween = transform.DOLocalRotate(new Vector3(0f, 0f, ShakeAngle), ShakeDuration).SetLoops(4, LoopType.Yoyo);
    }

    private void OnDestroy()
    {
        _shakeTween.SafeKill();
    }
}
