/// <summary>
/// Idle on the ground. A buffered press runs first; with hold-throw unlocked the grabber looks for
/// an enemy in front.
/// </summary>
public class PlayerStand : PlayerAgent
{
    public override PlayerState State { get { return PlayerState.Stand; } }

    public override bool GroundAttackEnabled { get { return true; } }

    public override bool SpecialSkillEnabled { get { return true; } }

    public override void OnEnter()
    {
        _player.StopMove();
        _player.AnimationTrigger = TriggerHelper.Stand;

        // While forced to stand (or paused) the held buttons wait for Resume.
        if (_player.ControlEnabled && (_player.ExecActionButton() || _player.ExecNavigationButton()))
        {
            return;
        }

        if (Player.HoldThrowAvailable)
        {
            _player.Grabber.OnEnter();
        }
    }

    public override void OnUpdate()
    {
        if (Player.HoldThrowAvailable)
        {
            _player.Grabber.Update();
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
