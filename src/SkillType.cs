/// <summary>
/// The shop skills. The numbers are fixed: shop buttons are (SkillType)0..5 and each value is a
/// bit of the saved skill notify and unlock-new flags. None lies outside them.
/// </summary>
public enum SkillType
{
    None = -1,
    GroundAttack = 0,
    AirAttack = 1,
    DoubleJump = 2,
    HoldThrow = 3,
    Shooting = 4,
    SpecialSkill = 5,
}
