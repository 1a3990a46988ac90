/*
 * Moves a target in a straight line by a delta over a duration, while adding jumpCount parabolic
 * hops of a set height on y. Play records the transform and the start position and restarts the
 * clock. Update writes the new position on each frame. Stop with forceEnd snaps the target to the
 * landing point, and Reset returns it to the start.
 */
using UnityEngine;

public class JumpAction : BaseAction 
{
    private Vector3 _start;
    private Vector3 _delta;
    private float _height;
    private int _jumpCount;
    private bool _isLocal;

    private float _duration;
    private float _time;

    private Transform _transform;

    public JumpAction(Vector3 delta, float height, int jumpCount, bool isLocal, float duration)
    {
        _delta = delta;
        _height = height;
        _jumpCount = jumpCount;
        _isLocal = isLocal;

        _duration = duration;
    }

    public static JumpAction Create(Vector3 delta, float height, int jumpCount, bool isLocal, float duration)
    {
        return new JumpAction(delta, height, jumpCount, isLocal, duration);
    }

    public override void Play(GameObject target)
    {
        _transform = target.transform;
        _start = _isLocal ? _transform.localPosition : _transform.position;
        _time = 0;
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
        if(_time < _duration)
        {
            _time = _duration;
            if (forceEnd)
            {
                if (_isLocal)
                {
                    // Unlike Update, this keeps the z of start plus delta.
                    _transform.localPosition = _start + _delta;
                }
                else
                {
                    _transform.position = _start + _delta;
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
        if(_time < _duration)
        {
            _time += deltaTime;

            // f is clamped to 1 so that the final frame lands at start plus delta.
            var f = _time < _duration ? (_time / _duration) : 1f;
            // fj is the progress within the current hop. With jumpCount 2 and f 0.25, fj is 0.5
            // and the hop term 4·fj·(1 − fj) reaches 1, adding the full height. At f = 1, fj is 0
            // and the hop adds nothing.
            var fj = (f * _jumpCount) % 1.0f;

            // z is dropped and written as 0.
            var x = _start.x + _delta.x * f;
            var y = _start.y + _delta.y * f + _height * 4f * fj * (1f - fj);            

            if (_isLocal)
            {
                _transform.localPosition = new Vector3(x, y);
            }
            else
            {
                _transform.position = new Vector3(x, y);
            }
        }

        return _time >= _duration;
    }
}
