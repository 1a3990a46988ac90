/// <summary>
/// The falling half of a jump, from its peak until landing. A press kept from the rise (double
/// jump, air attack) runs at once.
/// </summary>
public class PlayerJumpDown : PlayerAgent
{
    public override PlayerState State { get { return PlayerState.JumpDown; } }

    public override void OnEnter()
    {
        _player.JumpDown();
        _player.ExecActionButton();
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
        return _player.ExecActionButton(type);
    }
}
