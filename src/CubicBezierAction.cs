/*
 * Moves a target along a cubic Bezier curve over a fixed duration, writing only x and y on each
 * frame. BezierTo takes absolute points, while BezierBy takes points offset from the position
 * captured when Play runs. Play must run before Update, Stop or Reset, because it captures the
 * transform and the start point. Update then advances the elapsed time and evaluates the curve.
 */
using UnityEngine;

public class CubicBezierAction : BaseAction 
{
    private Vector3 _start;
    private Vector3 _control1;
    private Vector3 _control2;
    private Vector3 _end;
    private bool _isRelative;
    private bool _isLocal;

    private float _duration;
    private float _time;

    private Transform _transform;

    public CubicBezierAction(Vector3 control1, Vector3 control2, Vector3 end, bool isRelative, bool isLocal, float duration)
    {
        _control1 = control1;
        _control2 = control2;
        _end = end;
        _isRelative = isRelative;
        _isLocal = isLocal;

        _duration = duration;
    }

    public static CubicBezierAction BezierTo(Vector3 control1, Vector3 control2, Vector3 end, float duration, bool isLocal = false)
    {
        return new CubicBezierAction(control1, control2, end, false, isLocal, duration);
    }

    public static CubicBezierAction BezierBy(Vector3 control1, Vector3 control2, Vector3 end, float duration, bool isLocal = false)
    {
        return new CubicBezierAction(control1, control2, end, true, isLocal, duration);
    }

    public override void Play(GameObject target)
    {
        _transform = target.transform;

        // When the relative flag is set, the controls and the end point become absolute here by
        // adding the captured start, so Update can use them directly in world or local
        // coordinates.
        _start = _isLocal ? _transform.localPosition : _transform.position;
        if(_isRelative)
        {
            _control1 = _control1 + _start;
            _control2 = _control2 + _start;
            _end = _end + _start;
        }
    }

    public override void Reset()
    {
        if (_isLocal)
        {
            _transform.localPosition = _start;
        }
        else
        {
            _transform.position = _start;
        }
    }

    public override void Stop(bool forceEnd = false)
    {
        // Stop only marks the action finished. The transform jumps to the end point only when
        // forceEnd is true; otherwise it stays where the last Update left it.
        if(_time < _duration)
        {
            _time = _duration;
            if (forceEnd)
            {
                if (_isLocal)
                {
                    _transform.localPosition = _end;
                }
                else
                {
                    _transform.position = _end;
                }
            }
        }
    }

    public override bool IsFinished()
    {
        return _time >= _duration;
    }

    public override bool Update(float deltaTime)
    {
        if (_time < _duration)
        {
            _time += deltaTime;

            // f is clamped to 1 so that the last frame lands exactly on the end point even when
            // deltaTime overshoots.
            var f = _time < _duration ? _time / _duration : 1.0f;
            var t = 1 - f;
            // These are the Bernstein weights, in order for start, control1, control2 and end. At
            // f = 0.5 they are 0.125, 0.375, 0.375 and 0.125, which sum to 1.
            float ft2 = t * t * t;
            float ft1 = 3 * t * t * f;
            float ftf = 3 * t * f * f;
            float ft3 = f * f * f;
            var x = ft2 * _start.x + ft1 * _control1.x + ftf * _control2.x + ft3 * _end.x;
            var y = ft2 * _start.y + ft1 * _control1.y + ftf * _control2.y + ft3 * _end.y;
            if (_isLocal)
            {
                // Only x and y are interpolated; z is left as it is.
                _transform.SetLocalPositionXY(x, y);
            }
            else
            {
                _transform.SetPositionXY(x, y);
            }
        }
 
        return _time >= _duration;
    }
}
