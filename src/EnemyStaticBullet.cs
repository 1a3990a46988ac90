using UnityEngine;

/// <summary>
/// Instant enemy hitbox: the prefab's BoxCollider2D, placed at a position and mirrored by the
/// facing, hurts the hero if it overlaps. Used on the prefab itself; nothing is spawned.
/// </summary>
public class EnemyStaticBullet : EnemyBullet
{
    public override bool IsStatic
    {
        get { return true; }
    }

    /// <summary>
    /// forceDamage hits even while the hero is not Damageable (its other checks still apply).
    /// </summary>
    public void Construct(Vector3 position, Entity owner, HDirection direction, bool forceDamage)
    {
        float x1, y1, x2, y2;
        BulletHelper.GetAABB(gameObject, position, direction, out x1, out y1, out x2, out y2);

        Player player = MainGame.MainPlayer;
        if (player.IsOverlap(x1, y1, x2, y2) && player.CanDamagedBy(BulletType.EnemyBullet) && (forceDamage || player.Damageable))
        {
            player.OnDamaged(owner, _damage, _force, direction);
            EffectManager.PlayEffect(_collisionEffect, player.CenterPosition);
        }
    }
}
