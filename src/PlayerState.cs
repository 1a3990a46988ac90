/// <summary>
/// One value per hero agent, reported by PlayerAgent.State.
/// </summary>
public enum PlayerState
{
    None = 0,
    Stand,
    Walk,
    JumpUp,
    JumpDown,
    Fall,
    Stun,
    FallDown,
    Slip,
    GroundAttack,
    GroundShooting,
    AirAttack,
    AirBackward,
    Skill,
    Die,
    Grab,
    Throw,
    AutoRun,
}
