/*
 * A horizontal mover that covers a set distance in the current horizontal direction, then finishes
 * and calls back once. MoveBy resets the progress. Each OnUpdate sets this frame's x step from
 * _dirX, the speed and the delta time, and adds the step's size to the distance covered.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class HByMover : BaseMover
{
    // ReSharper disable InconsistentNaming
    private float _delta;
    private float _speed;
    private Action _callback;

    private float _length;
    // ReSharper restore InconsistentNaming

    public void MoveBy(float delta, float speed, Action callback)
    {
        // A distance of zero or less becomes the smallest float, so the first moving frame
        // finishes with a step of almost nothing.
        if (delta <= 0f)
        {
            delta = Mathf.Epsilon;
        }

        _delta = delta;
        _speed = speed;
        _callback = callback;

        _length = 0f;

        Finished = false;
    }

    // ReSharper disable once InheritdocConsiderUsage
    protected override void OnUpdate(float deltaTime)
    {
        _deltaX = _dirX * _speed * deltaTime;

        if (_deltaX < 0f)
        {
            _length -= _deltaX;
            if (_length >= _delta)
            {
                // The overshoot is taken off the step so the total travel equals _delta exactly.
                // With _delta 1, 0.8 already covered and a step of -0.5, the step becomes -0.2.
                _deltaX += _length - _delta;
                Finished = true;
                if (_callback != null)
                {
                    _callback();
                }
            }
        }
        else if (_deltaX > 0f)
        {
            _length += _deltaX;
            if (_length >= _delta)
            {
                _deltaX -= _length - _delta;
                Finished = true;
                if (_callback != null)
                {
                    _callback();
                }
            }
        }
    }
}
