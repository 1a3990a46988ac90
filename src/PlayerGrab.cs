/// <summary>
/// Holds the grabbed enemy in front. A navigation press throws it that way; actions run as on the
/// ground (and let it go).
/// </summary>
public class PlayerGrab : PlayerAgent
{
    public override PlayerState State { get { return PlayerState.Grab; } }

    public override bool GroundAttackEnabled { get { return true; } }

    public override void OnEnter()
    {
        _player.StopMove();
        _player.AnimationTrigger = TriggerHelper.Grab;
    }

    public override void OnUpdate()
    {
        _player.Grabber.Update();
    }

    public override void OnNavigationButtonPressed(ControlButtonType type)
    {
        _player.OnThrow(type.Direction());
    }

    public override bool OnActionButtonPressed(ControlButtonType type)
    {
        return _player.ExecActionButton(type);
    }
}
