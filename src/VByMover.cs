/*
 * A vertical mover that covers a set distance in the current vertical direction, then finishes and
 * calls back once. MoveBy resets the progress, and each OnUpdate adds the size of the frame's y
 * step to the distance covered.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class VByMover : BaseMover
{
    // ReSharper disable InconsistentNaming
    private float _delta;
    private float _speed;
    private Action _callback;

    private float _length;
    // ReSharper restore InconsistentNaming

    public void MoveBy(float delta, float speed, Action callback)
    {
        _delta = delta;
        _speed = speed;
        _callback = callback;

        _length = 0f;

        Finished = false;
    }

    // ReSharper disable once InheritdocConsiderUsage
    protected override void OnUpdate(float deltaTime)
    {
        // This is checked on every update, so a zero distance finishes and calls back before any
        // step is made.
        if (_delta == 0)
        {
            Finished = true;
            if (_callback != null)
            {
                _callback();
            }
            return;
        }

        _deltaY = _dirY * _speed * deltaTime;

        if (_deltaY < 0)
        {
            _length -= _deltaY;
            if (_length >= _delta)
            {
                // The overshoot is taken off the step so the total travel matches _delta. With
                // _delta 2, 1.7 already covered and a step of -0.5, the step becomes -0.3.
                _deltaY += _length - _delta;
                Finished = true;
                if (_callback != null)
                {
                    _callback();
                }
            }
        }
        else if (_deltaY > 0)
        {
            _length += _deltaY;
            if (_length >= _delta)
            {
                _deltaY -= _length - _delta;
                Finished = true;
                if (_callback != null)
                {
                    _callback();
                }
            }
        }
    }
}
