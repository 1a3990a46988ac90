/*
 * Waits a set number of seconds without touching the target. Update adds each deltaTime and
 * returns true once the elapsed time reaches the duration, so a zero duration finishes on the
 * first Update.
 */
using UnityEngine;

public class DelayAction : BaseAction 
{
    private float _duration;
    private float _time;
    
    public DelayAction(float duration)
    {
        _duration = duration;
    }

    public static DelayAction Create(float duration)
    {
        return new DelayAction(duration);
    }

    public override void Play(GameObject target)
    {
        _time = 0;
    }

    public override void Stop(bool forceEnd = false)
    {
        // Setting the time to the duration makes both IsFinished and Update report completion.
        _time = _duration;
    }

    public override bool IsFinished()
    {
        return _time >= _duration;
    }

    public override bool Update(float deltaTime)
    {
        if (_time < _duration)
            _time += deltaTime;
        return _time >= _duration;
    }
}
