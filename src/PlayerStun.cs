using UnityEngine;

/// <summary>
/// A light hit: pushed back StunDistance at StunSpeed, then after StunDuration he stands (or falls).
/// The hit has already turned him to face it.
/// </summary>
public class PlayerStun : PlayerAgent
{
    public override PlayerState State { get { return PlayerState.Stun; } }

    public override void OnEnter()
    {
        _player.AnimationTrigger = TriggerHelper.Stun;
        _player.HMoveBy(_config.StunDistance, _config.StunSpeed, _player.Direction.Reverse(), null);
        _time = 0;
    }

    public override void OnUpdate()
    {
        _time += Time.deltaTime;
        if (_time >= _config.StunDuration)
        {
            _player.OnStand();
        }
    }
}
