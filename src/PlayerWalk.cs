/// <summary>
/// Walks at WalkSpeed the way the held button points until it is released; walking into an enemy
/// lets the grabber take it.
/// </summary>
public class PlayerWalk : PlayerAgent
{
    public override PlayerState State { get { return PlayerState.Walk; } }

    public override bool GroundAttackEnabled { get { return true; } }

    public override bool SpecialSkillEnabled { get { return true; } }

    public override void OnEnter()
    {
        // Applies the button already held on entry so that Walk sets off the way it points. The
        // grabber is started here, updated in OnUpdate and re-aimed on direction changes only
        // while Player.HoldThrowAvailable is true, so all its calls check that same flag.
        _player.ExecNavigationButton(_player.NavigationButton);
        _player.Walk();
        _player.AnimationTrigger = TriggerHelper.Walk;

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
        // A new direction changes the walk mid-stride without leaving the state, and the grabber
        // is told so it can aim the new way.
        _player.Walk();

        if (Player.HoldThrowAvailable)
        {
            _player.Grabber.OnPlayerDirectionChanged();
        }
    }

    public override void OnNavigationButtonReleased(ControlButtonType type)
    {
        // The type is ignored, so releasing any navigation button stands the player, even with
        // another one still held.
        _player.OnStand();
    }

    public override bool OnActionButtonPressed(ControlButtonType type)
    {
        // Returns whether the button took effect, and leaves that decision entirely to
        // ExecActionButton.
        return _player.ExecActionButton(type);
    }
}
