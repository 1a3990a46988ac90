using System;
using DG.Tweening;
using UnityEngine;

public static class TweenerHelper
{
    private static readonly int ShakeCount = 3;

    /// <summary>
    /// Rocks an angle back and forth ShakeCount times, fading from angle to 0 over duration. The
    /// first swing leans the way the hit pushes: clockwise (negative) for a push to the right.
    /// </summary>
    public static Tweener GetShake(float angle, HDirection direction, float duration, Action<float> setAngle)
    {
        float amplitude = direction.IsLeft() ? angle : -angle;
        return DOVirtual.Float(0f, 1f, duration, t =>
        {
            setAngle(amplitude * (1f - t) * Mathf.Sin(t * ShakeCount * 2f * Mathf.PI));
        }).SetEase(Ease.Linear);
    }
}
