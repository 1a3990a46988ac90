/// <summary>
/// Kind of a level object, read by the damage filters (IDamageable.CanDamagedBy) and DamageData.
/// </summary>
public enum ObjectType
{
    None = 0,
    Player = 1,
    Enemy = 2,
    Obstacle = 3,
    Chest = 4,
    Door = 5,
}
