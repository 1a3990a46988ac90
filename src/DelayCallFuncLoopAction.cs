/*
 * Invokes a callback repeat times, passing the call index each time. The first call happens in
 * Play, and each later one follows a gap that is multiplied by smooth after every call. With step
 * 1 and smooth 0.5, the calls fall at 0, 1, 1.5 and 1.75 seconds of accumulated time.
 */
using UnityEngine;

public class DelayCallFuncLoopAction : BaseAction 
{
    private float _step;
    private float _smooth;
    private int _repeat;
    private System.Action<int> _callback;

    private float _currentStep;
    private float _currentDelay;
    private float _time;
    private int _count;

    public DelayCallFuncLoopAction(float step, float smooth, int repeat, System.Action<int> callback)
    {
        _step = step;
        _smooth = smooth;
        _repeat = repeat;
        _callback = callback;
    }

        
    public static DelayCallFuncLoopAction Create(float step, float smooth, int repeat, System.Action<int> callback)
    {
        return new DelayCallFuncLoopAction(step, smooth, repeat, callback);
    }
        

    public override void Play(GameObject target)
    {
        _currentStep = _step;
        // _currentDelay is an absolute threshold on the accumulated _time, not a countdown for
        // each gap.
        _currentDelay = _currentStep;

        _time = 0;
        _count = 0;
        if (_callback != null)
        {
            _callback(_count);
        }
        _count++;
    }

    public override void Stop(bool forceEnd = false)
    {
        var i = _count;
        _count = _repeat;
        if (forceEnd && _callback != null)
        {           
            // Fires the indices not yet reached, in order, so a forced stop still delivers every
            // index below repeat.
            for(; i < _repeat; i++)
            {
                _callback(i);
            }
        }
    }

    public override bool IsFinished()
    {
        return _count >= _repeat;
    }

    public override bool Update(float deltaTime)
    {
        if (_count < _repeat)
        {
            _time += deltaTime;
            // At most one callback fires per Update, even when deltaTime carries the time past
            // several thresholds.
            if (_time >= _currentDelay)
            {
                if (_callback != null)
                {
                    _callback(_count);
                }
                _currentStep *= _smooth;
                _currentDelay += _currentStep;

                _count++;
            }
        }
        return _count >= _repeat;
    }
}
