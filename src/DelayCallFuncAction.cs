/*
 * Invokes a callback once after a delay. Play restarts the clock, Update accumulates time and
 * fires the callback on the frame the delay is reached, and Stop with forceEnd fires it early if
 * it has not yet run.
 */
using UnityEngine;

public class DelayCallFuncAction : BaseAction
{
    private float _delay;
    private System.Action _callback;
    private float _time;

    public DelayCallFuncAction(float delay, System.Action callback)
    {
        _delay = delay;
        _callback = callback;
    }

    public static DelayCallFuncAction Create(float delay, System.Action callback)
    {
        return new DelayCallFuncAction(delay, callback);
    }

    public override void Play(GameObject target)
    {
        _time = 0;

        // A delay of zero or less fires here. Because a _time of 0 already meets such a delay,
        // Update and Stop will not fire the callback again.
        if(_delay <= 0 && _callback != null)
        {
            _callback();
        }
    }

    public override void Stop(bool forceEnd = false)
    {
        if(_time < _delay)
        {
            _time = _delay;
            if (forceEnd && _callback != null)
            {
                _callback();
            }
        }
    }

    public override bool IsFinished()
    {
        return _time >= _delay;
    }

    public override bool Update(float deltaTime)
    {
        if(_time < _delay)
        {
            _time += deltaTime;
            if(_time >= _delay)
            {
                if(_callback != null)
                {
                    _callback();
                }
                return true;
            }
            return false;
        }
        return true;
    }
}
