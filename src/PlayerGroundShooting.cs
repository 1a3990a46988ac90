using UnityEngine;

/// <summary>
/// One shot of the gun. When the gun is ready again, an automatic gun keeps firing while attack is
/// held; otherwise a kept press runs or he stands. Walking cancels the recovery.
/// </summary>
public class PlayerGroundShooting : PlayerAgent
{
    public override PlayerState State { get { return PlayerState.GroundShooting; } }

    public override bool GroundAttackEnabled { get { return true; } }

    public override void OnEnter()
    {
        _player.StopMove();
        _player.AnimationTrigger = TriggerHelper.Shoot;
        _player.GunController.Shoot();
        MissionManager.OnPlayerAttack(SkillTarget.Shoot);
    }

    public override void OnUpdate()
    {
        if (!_player.GunController.ReadyToShoot)
        {
            return;
        }

        if (_player.CanShootAutomatic && _player.HoldingActionButton.IsAttack())
        {
            _player.OnGroundShootingAttack();
        }
        else if (!_player.ExecActionButton())
        {
            _player.OnStand();
        }
    }

    public override void OnNavigationButtonPressed(ControlButtonType type)
    {
        _player.ExecNavigationButton(type);
        _player.OnWalk();
    }

    public override bool OnActionButtonPressed(ControlButtonType type)
    {
        return _player.ExecActionButton(type);
    }
}
