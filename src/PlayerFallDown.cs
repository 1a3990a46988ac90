using UnityEngine;

/// <summary>
/// A heavy hit knocks the hero down: thrown back along the fall arc, one lower bounce, a slide of
/// DownSlide, lying for DownTime, then standing up for StandUpTime (a press may cut it short after
/// StandUpReadyTime). He cannot be hurt meanwhile.
/// </summary>
public class PlayerFallDown : PlayerAgent
{
    private enum Phase
    {
        Fly,
        Bounce,
        Slide,
        Down,
        StandUp,
    }

    private Phase _phase;

    public override PlayerState State { get { return PlayerState.FallDown; } }

    public override bool Damageable { get { return false; } }

    public override void OnEnter()
    {
        _phase = Phase.Fly;
        _player.AnimationTrigger = TriggerHelper.Fall;
        _player.DetachPlatform();
        _player.JumpUp(_config.FallHeight, _config.FallSpeedX, _config.FallSpeedY, _player.Direction.Reverse());
    }

    public override void OnLanding()
    {
        HDirection back = _player.Direction.Reverse();
        if (_phase == Phase.Fly)
        {
            _phase = Phase.Bounce;
            _player.PlayDownShake();
            _player.DetachPlatform();
            _player.JumpUp(_config.DownHeight, _config.DownSpeedX, _config.DownSpeedY, back);
        }
        else if (_phase == Phase.Bounce)
        {
            _phase = Phase.Slide;
            _player.AnimationTrigger = TriggerHelper.Down;
            _player.HMoveBy(_config.DownSlide, _config.DownSpeedX, back, OnSlideEnd);
        }
    }

    private void OnSlideEnd()
    {
        _phase = Phase.Down;
        _time = 0;
    }

    public override void OnUpdate()
    {
        if (_phase == Phase.Down)
        {
            _time += Time.deltaTime;
            if (_time >= _config.DownTime)
            {
                _phase = Phase.StandUp;
                _time = 0;
                _player.AnimationTrigger = TriggerHelper.Stand;
            }
        }
        else if (_phase == Phase.StandUp)
        {
            _time += Time.deltaTime;
            if (_time >= _config.StandUpReadyTime && _player.ExecActionButton())
            {
                return;
            }
            if (_time >= _config.StandUpTime)
            {
                _player.OnStand();
            }
        }
    }
}
