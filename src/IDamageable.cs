/// <summary>
/// Lets an object filter damage by ObjectType and handle DamageData, returning a bool.
/// </summary>
public interface IDamageable
{
    bool CanDamagedBy(ObjectType type);
    bool OnDamaged(DamageData data);
}
