/// <summary>
/// Player attacks whose damage PlayerBulletConfig.GetDamage gives per skill level.
/// </summary>
public enum PlayerBulletType
{
    SpecialSkill = 0,
    HoldAndThrow = 1,
    DoubleJump = 2,
}
