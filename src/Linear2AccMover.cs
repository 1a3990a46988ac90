using DG.Tweening;
using UnityEngine;

public class Linear2AccMover : BaseMover
{
    // ReSharper disable InconsistentNaming
    private float _angle;
    private float _speed;
    private float _acc;

    private float _sin;
    /// <summary>
    /// Starts at 1 so that a first Move at angle 0 has correct trig; the cache skips recomputing
    /// when the angle has not changed.
    /// </summary>
    private float _cos = 1f;
    // ReSharper restore InconsistentNaming

    public void Move(float angle, float speed, float acc)
    {
        if (_angle != angle)
        {
            _angle = angle;
            var radian = _angle * Mathf.Deg2Rad;
            _sin = Mathf.Sin(radian);
            _cos = Mathf.Cos(radian);
        }
        _speed = speed;
        _acc = acc;

        // The sign of the cached cosine goes into _dirX; the update uses its size.
        if (_cos < 0)
        {
            _dirX = -1f;
        }
        else
        {
            _dirX = 1f;
        }

        Finished = false;
    }

    // ReSharper disable once InheritdocConsiderUsage
    protected override void OnUpdate(float deltaTime)
    {
        // Acceleration is added each frame regardless of deltaTime.
        _speed += _acc;
        // Once speed drops to zero or below, the last deltas are kept.
        if (_speed > 0)
        {
            _deltaX = _dirX * _speed * Mathf.Abs(_cos) * deltaTime;
            _deltaY = _speed * _sin * deltaTime;
        }
    }
}
