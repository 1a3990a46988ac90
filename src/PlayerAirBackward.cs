using UnityEngine;

/// <summary>
/// The recoil after an air attack hit: up and away from the enemy (slowing by AirBackwardAcc) for
/// AirBackwardTime, then the jump's fall. An attack pressed meanwhile is kept for the next dive.
/// </summary>
public class PlayerAirBackward : PlayerAgent
{
    public override PlayerState State { get { return PlayerState.AirBackward; } }

    public override void OnEnter()
    {
        _player.AnimationTrigger = TriggerHelper.Jump;
        _player.DMoveUp(_config.AirBackwardAngle, _config.AirBackwardSpeed, -_config.AirBackwardAcc, _player.Direction.Reverse());
        _time = 0;
    }

    public override void OnUpdate()
    {
        _time += Time.deltaTime;
        if (_time >= _config.AirBackwardTime)
        {
            _player.OnJumpDown();
        }
    }

    public override void OnLanding()
    {
        _player.OnStand();
    }

    public override bool OnActionButtonPressed(ControlButtonType type)
    {
        return _player.ExecActionButton(type);
    }
}
