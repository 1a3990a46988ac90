/// <summary>
/// A stats row of the shop inspector; the number indexes ShopConfig's inspector rows.
/// </summary>
public enum ShopInspectorStatsType
{
    HP = 0,
    Mana = 1,
    Damage = 2,
    Critical = 3,
    GunDamage = 4,
    Ammo = 5,
    Combo = 6,
    DoubleJump = 7,
    Auto = 8,
    Piercing = 9,
    Lock = 10,
}
