/// <summary>
/// Control button kinds; None is zero, so Left is one and Shooting is six.
/// </summary>
public enum ControlButtonType
{
    None = 0,
    Left,
    Right,

    Attack,
    Jump,
    Skill,
    Shooting,
}
