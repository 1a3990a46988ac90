using UnityEngine;

/// <summary>
/// Lerps a value from start to end over duration seconds and hands each step to the callback. With
/// isRelative, end is a delta added to start; the easer, when set, shapes the progress.
/// </summary>
public class LerpAction<T> : BaseAction
{
    // IntHelper is the only IMathHelper, so T is int.
    private static readonly IMathHelper<T> Arithmetic = IntHelper.Instance as IMathHelper<T>;

    private T _start;
    private T _end;
    private bool _isRelative;
    private float _duration;
    private Easer _easer;
    private LerpDirection _direction;
    private System.Action<T> _callback;

    private float _time;
    private bool _isFinished;

    public LerpAction(T start, T end, bool isRelative, float duration, Easer easer, LerpDirection direction, System.Action<T> callback)
    {
        _start = start;
        _end = end;
        _isRelative = isRelative;
        _duration = duration;
        _easer = easer;
        _direction = direction;
        _callback = callback;
    }

    public override void Play(GameObject target)
    {
        _time = 0;
        _isFinished = false;
        SetValue(0f);
    }

    public override void Reset()
    {
        SetValue(0f);
    }

    public override void Stop(bool forceEnd = false)
    {
        if (!_isFinished)
        {
            _isFinished = true;
            if (forceEnd)
            {
                SetValue(1f);
            }
        }
    }

    public override bool IsFinished()
    {
        return _isFinished;
    }

    /// <summary>
    /// Forward ends at the end value; the loops run until Stop.
    /// </summary>
    public override bool Update(float deltaTime)
    {
        if (_isFinished)
        {
            return true;
        }

        _time += deltaTime;
        float f;
        if (_direction == LerpDirection.ForwardLoop)
        {
            f = _time % _duration / _duration;
        }
        else if (_direction == LerpDirection.PingPongLoop)
        {
            // One loop is there and back: 2 * _duration.
            var cycle = _time % (2f * _duration);
            f = (cycle <= _duration ? cycle : 2f * _duration - cycle) / _duration;
        }
        else
        {
            f = _time < _duration ? _time / _duration : 1f;
            _isFinished = f >= 1f;
        }
        SetValue(f);
        return _isFinished;
    }

    private void SetValue(float f)
    {
        var t = _easer != null ? _easer(f) : f;
        var value = _isRelative ? Arithmetic.LerpBy(_start, _end, t) : Arithmetic.Lerp(_start, _end, t);
        if (_callback != null)
        {
            _callback(value);
        }
    }
}
