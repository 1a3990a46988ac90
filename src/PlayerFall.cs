/*
 * Entering sets a fall arc at walk speed toward the held side and a jump window that depends on
 * the previous state; each update adds to the elapsed time, and a jump press is checked against
 * that window.
 */
using UnityEngine;

/// <summary>
/// Falls after the ground went away. Having just walked off a ledge, the hero may still jump as
/// from the ground for StickPlatformMaxTime.
/// </summary>
public class PlayerFall : PlayerAgent
{
    private float _jumpTime;

    public override PlayerState State { get { return PlayerState.Fall; } }

    public override void OnEnter()
    {
        _player.DetachPlatform();
        _player.JumpDown(_config.JumpHeight, _config.WalkSpeed, _config.FallSpeed, _player.ControlDirection);
        _player.AnimationTrigger = TriggerHelper.Jump;

        PlayerState prev = _player.PrevState;
        _time = 0;
        // The window opens only after walking off a ledge. For example, with StickPlatformMaxTime
        // 0.1, a jump at 0.05 s jumps. Coming from any other state it is 0, so _time < 0 never
        // holds.
        _jumpTime = prev == PlayerState.Stand || prev == PlayerState.Walk ? _config.StickPlatformMaxTime : 0;
    }

    public override void OnUpdate()
    {
        _time += Time.deltaTime;
    }

    public override void OnLanding()
    {
        _player.OnStand();
    }

    public override void OnNavigationButtonPressed(ControlButtonType type)
    {
        MoveInAir();
    }

    public override void OnNavigationButtonReleased(ControlButtonType type)
    {
        StopInAir();
    }

    public override bool OnActionButtonPressed(ControlButtonType type)
    {
        if (type.IsJump() && _player.JumpEnabled && _time < _jumpTime)
        {
            _player.OnJumpUp();
            return true;
        }
        // A jump pressed after the window, and every other action, goes to Player's usual
        // handling.
        return _player.ExecActionButton(type);
    }
}
