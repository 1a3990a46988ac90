/*
 * Moves a target's x coordinate toward a goal with a speed that grows each frame, leaving y and z
 * alone. Play captures the transform, the starting x and the direction; Update steps toward the
 * goal and clamps there; Stop and Reset snap to the goal or back to the start. MoveTo and MoveBy
 * use world x and the Local variants use local x. The By variants treat the value as an offset
 * from the starting x.
 */
using UnityEngine;

public class HMoveAccAction : BaseAction 
{
    private float _speed;
    private float _acc;
    private float _end;

    private bool _isRelative;
    private bool _isLocal;

    private Transform _transform;

    private float _curSpeed;

    private float _start;
    private float _target;
    private float _current;

    private bool _isRight;

    private bool _isFinished;

    public HMoveAccAction(float speed, float acc, float end, bool isRelative, bool isLocal)
    {
        _speed = speed;
        _acc = acc;
        _end = end;

        _isRelative = isRelative;
        _isLocal = isLocal;
    }

    public static HMoveAccAction Create(float speed, float acc, float end, bool isRelative, bool isLocal)
    {
        return new HMoveAccAction(speed, acc, end, isRelative, isLocal);
    }

    public static HMoveAccAction MoveTo(float end, float speed, float acc)
    {
        // The factories take end first, while Create takes speed first, so they reorder the
        // arguments when forwarding.
        return Create(speed, acc, end, false, false);
    }

    public static HMoveAccAction MoveBy(float delta, float speed, float acc)
    {
        return Create(speed, acc, delta, true, false);
    }

    public static HMoveAccAction LocalMoveTo(float end, float speed, float acc)
    {
        return Create(speed, acc, end, false, true);
    }

    public static HMoveAccAction LocalMoveBy(float delta, float speed, float acc)
    {
        return Create(speed, acc, delta, true, true);
    }

    public override void Play(GameObject target)
    {
        _transform = target.transform;
        _curSpeed = _speed;

        _start = _isLocal ? _transform.localPosition.x : _transform.position.x;
        _target = _isRelative ? _start + _end : _end;
        _current = _start;

        // The direction is fixed here, and Update moves only that way, clamping when it passes the
        // target. A start equal to the target finishes at once.
        _isRight = _target > _start;
        _isFinished = _start == _target;
    }

    public override void Reset()
    {
        if(_isLocal)
        {
            _transform.SetLocalPositionX(_start);
        }
        else
        {
            _transform.SetPositionX(_start);
        }
    }

    public override void Stop(bool forceEnd = false)
    {
        if (!_isFinished)
        {
            _isFinished = true;
            // Without forceEnd, the target stays at the last x written by Update.
            if (forceEnd)
            {
                if (_isLocal)
                {
                    _transform.SetLocalPositionX(_target);
                }
                else
                {
                    _transform.SetPositionX(_target);
                }
            }
        }
    }

    public override bool IsFinished()
    {
        return _isFinished;
    }

    public override bool Update(float deltaTime)
    {
        if (!_isFinished)
        {
            // Acceleration is added once per Update and is not scaled by deltaTime, so the speed
            // grows with the frame count. With speed 2, acc 1 and deltaTime 0.5, the first frame
            // moves 3 × 0.5 = 1.5 units.
            _curSpeed += _acc;
            if(_isRight)
            {
                _current += _curSpeed * deltaTime;
                if (_current >= _target)
                {
                    _current = _target;
                    _isFinished = true;
                }
            }
            else
            {
                _current -= _curSpeed * deltaTime;
                if (_current <= _target)
                {
                    _current = _target;
                    _isFinished = true;
                }
            }

            if(_isLocal)
            {
                _transform.SetLocalPositionX(_current);
            }
            else
            {
                _transform.SetPositionX(_current);
            }
        }

        return _isFinished;
    }
}
