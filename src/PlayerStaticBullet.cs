using UnityEngine;

/// <summary>
/// Instant hitbox: the prefab's BoxCollider2D, placed at a position and mirrored by the facing,
/// damages every enemy and breakable inside it. Used on the prefab itself; nothing is spawned.
/// </summary>
public class PlayerStaticBullet : PlayerBullet
{
    private static readonly Enemy[] Enemies = new Enemy[Cache.Colliders.Length];
    private static readonly IDamageable[] Damageables = new IDamageable[Cache.Colliders.Length];

    public override bool Static
    {
        get { return true; }
    }

    /// <summary>
    /// Hits with the prefab's own damage; returns how many enemies it killed.
    /// </summary>
    public int Construct(Player owner, Vector3 position, HDirection direction, GameObject damageEffectPrefab, bool isForceDamage, bool isSpecialSkill, bool isCritical)
    {
        return Construct(owner, position, direction, _damage, damageEffectPrefab, isForceDamage, isSpecialSkill, isCritical);
    }

    public int Construct(Player owner, Vector3 position, HDirection direction, int damage, GameObject damageEffectPrefab, bool isForceDamage, bool isSpecialSkill, bool isCritical)
    {
        float x1, y1, x2, y2;
        BulletHelper.GetAABB(gameObject, position, direction, out x1, out y1, out x2, out y2);
        return Damage(owner, x1, y1, x2, y2, direction, damage, damage, _force, damageEffectPrefab, isForceDamage, isSpecialSkill, isCritical);
    }

    /// <summary>
    /// Blast centred on the owner (special skill, revive): each target in the prefab's box takes a
    /// random damage from minDamage to maxDamage and is pushed away from the owner. Returns the kill
    /// count.
    /// </summary>
    public static int AreaDamage(Player owner, GameObject prefab, int minDamage, int maxDamage, GameObject damageEffectPrefab, bool isForceDamage)
    {
        float x1, y1, x2, y2;
        BulletHelper.GetAABB(prefab, owner.transform.position, HDirection.None, out x1, out y1, out x2, out y2);
        int force = prefab.GetComponent<PlayerStaticBullet>()._force;
        return Damage(owner, x1, y1, x2, y2, HDirection.None, minDamage, maxDamage, force, damageEffectPrefab, isForceDamage, false, false);
    }

    /// <summary>
    /// With no direction each target is pushed away from the owner's x. The targets are copied out
    /// of the shared collider buffer first, since a hit may query it again.
    /// </summary>
    private static int Damage(Player owner, float x1, float y1, float x2, float y2, HDirection direction, int minDamage, int maxDamage, int force,
                              GameObject damageEffectPrefab, bool isForceDamage, bool isSpecialSkill, bool isCritical)
    {
        float ownerX = owner.transform.position.x;
        int killed = 0;

        int count = BulletHelper.GetAllDamageableEnemies(x1, y1, x2, y2, Enemies);
        for (int i = 0; i < count; i++)
        {
            Enemy enemy = Enemies[i];
            Enemies[i] = null;
            HDirection hitDirection = direction.IsNone() ? (enemy.transform.position.x < ownerX ? HDirection.Left : HDirection.Right) : direction;
            Hit(enemy, owner, x1, y1, x2, y2, hitDirection, Random.Range(minDamage, maxDamage + 1), force, damageEffectPrefab, isForceDamage, isSpecialSkill, isCritical);
            if (enemy.Died)
            {
                killed++;
            }
        }

        // Breakables (chests, doors); enemies were hit above.
        count = BulletHelper.GetDamageables(x1, y1, x2, y2, Damageables);
        for (int i = 0; i < count; i++)
        {
            IDamageable damageable = Damageables[i];
            Damageables[i] = null;
            if (damageable is Enemy)
            {
                continue;
            }
            Hit(damageable, owner, x1, y1, x2, y2, direction, Random.Range(minDamage, maxDamage + 1), force, damageEffectPrefab, isForceDamage, isSpecialSkill, isCritical);
        }

        return killed;
    }

    private static void Hit(IDamageable target, Player owner, float x1, float y1, float x2, float y2, HDirection direction, int damage, int force,
                            GameObject damageEffectPrefab, bool isForceDamage, bool isSpecialSkill, bool isCritical)
    {
        DamageData data = DamageData.Create(owner, damage, force, direction, isForceDamage, isSpecialSkill, isCritical);
        data.SetAABB(x1, y1, x2, y2);
        data.SetEffectPrefab(damageEffectPrefab);
        target.OnDamaged(data);
        data.ReturnToPool();
    }
}
