using System;
using DG.Tweening;
using UnityEngine;

public class HToMover : BaseMover
{
    // ReSharper disable InconsistentNaming
    private Transform _owner;
    private float _end;
    private float _speed;
    private Action _callback;
    // ReSharper restore InconsistentNaming

    public Transform Owner
    {
        set { _owner = value; }
    }

    public void MoveTo(float end, float speed, Action callback)
    {
        _end = end;
        _speed = speed;
        _callback = callback;

        Finished = false;
    }

    // ReSharper disable once InheritdocConsiderUsage
    protected override void OnUpdate(float deltaTime)
    {
        _deltaX = _dirX * _speed * deltaTime;

        // The step is clamped to the remaining gap, but only when it heads toward _end; at _end it
        // stops at once.
        var remain = _end - _owner.position.x;
        if (remain < 0f)
        {
            if (_deltaX <= remain)
            {
                _deltaX = remain;
                Finished = true;
                if (_callback != null)
                {
                    _callback();
                }
            }
        }
        else
        {
            if (_deltaX >= remain || remain == 0f)
            {
                _deltaX = remain;
                Finished = true;
                if (_callback != null)
                {
                    _callback();
                }
            }
        }
    }
}
