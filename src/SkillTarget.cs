/// <summary>
/// Stored in the save and in MissionConfig by number: NormalKill 0, MultipleKill 1, AirAttack 2,
/// AirAttackDoubleHit 3, DoubleJumpAttack 4, HoldThrow 5, SpecialSkill 6, Shoot 7.
/// </summary>
public enum SkillTarget : int
{
    NormalKill = 0,
    MultipleKill = 1,
    AirAttack = 2,
    AirAttackDoubleHit = 3,
    DoubleJumpAttack = 4,
    HoldThrow = 5,
    SpecialSkill = 6,
    Shoot = 7
}
