using UnityEngine;

/// <summary>
/// Dead: the body drops straight down to the ground below, if any, and lies there until a revive.
/// Obstacles and hits no longer act on it.
/// </summary>
public class PlayerDie : PlayerAgent
{
    public override PlayerState State { get { return PlayerState.Die; } }

    public override bool Damageable { get { return false; } }

    public override void OnEnter()
    {
        _player.StopMove();
        _player.AnimationTrigger = TriggerHelper.Die;
        _player.SetShowAirBullet(false);
        if (!_player.IsGround)
        {
            Drop();
        }
    }

    public override void OnLanding()
    {
        _player.StopMove();
    }

    public override void OnStickPlatform()
    {
        Drop();
    }

    public override void OnOutOfPlatform()
    {
        Drop();
    }

    public override void OnLostPlatform()
    {
        Drop();
    }

    public override void OnEnterObstacle(Collider2D col)
    {
    }

    private void Drop()
    {
        _player.DetachPlatform();
        _player.JumpDown(_config.JumpHeight, 0, _config.FallSpeed, HDirection.None);
    }
}
