/*
 * Finds what a player attack hits by turning a bullet prefab's box collider into a world-space
 * box, querying 2D physics for overlaps and filtering them into damageable targets. GetAABB builds
 * the box, the query methods fill caller arrays or run callbacks, and SplashDamage applies damage
 * with knockback. Every query writes into the array from Cache.Colliders, so overlaps beyond its
 * length are not reported.
 */
using UnityEngine;

public static class BulletHelper
{
    /// <summary>
    /// Places the prefab's collider as if spawned at position facing the given way, with the
    /// horizontal offset mirrored for left: for x 10, combined offset 1.5 and width 2, right gives
    /// 10.5 to 12.5 and left gives 7.5 to 9.5.
    /// </summary>
    public static void GetAABB(GameObject bulletPrefab, Vector3 position, HDirection direction, out float x1, out float y1, out float x2, out float y2)
    {
        Vector3 localPos = bulletPrefab.transform.localPosition;
        BoxCollider2D col = bulletPrefab.GetComponent<BoxCollider2D>();
        Vector2 colOffset = col.offset;
        Vector2 colSize = col.size;

        float leftX;
        if (direction.IsLeft())
        {
            leftX = position.x - (localPos.x + colOffset.x);
        }
        else if (direction.IsRight())
        {
            leftX = position.x + (localPos.x + colOffset.x);
        }
        else
        {
            // With no direction the offset is dropped and the box is centred on position.x.
            leftX = position.x;
        }

        float bottomY = position.y + (localPos.y + colOffset.y);

        // Despite the names, leftX and bottomY are the box centre; half the size is subtracted to
        // reach the corners.
        x1 = leftX - colSize.x * 0.5f;
        x2 = x1 + colSize.x;
        y1 = bottomY - colSize.y * 0.5f;
        y2 = y1 + colSize.y;
    }

    public static void GetAABB(GameObject bulletPrefab, Vector3 position, out float x1, out float y1, out float x2, out float y2)
    {
        Vector3 localPos = bulletPrefab.transform.localPosition;
        BoxCollider2D col = bulletPrefab.GetComponent<BoxCollider2D>();
        Vector2 colOffset = col.offset;
        Vector2 colSize = col.size;

        // This overload never mirrors, so it matches the right-facing case.
        float leftX = position.x + localPos.x + colOffset.x;
        float bottomY = position.y + localPos.y + colOffset.y;

        x1 = leftX - colSize.x * 0.5f;
        x2 = x1 + colSize.x;
        y1 = bottomY - colSize.y * 0.5f;
        y2 = y1 + colSize.y;
    }

    /// <summary>
    /// The caller's array must have room for every match; only enemies that are damageable and
    /// accept player bullets are written, and the number written is returned.
    /// </summary>
    public static int GetAllDamageableEnemies(float x1, float y1, float x2, float y2, Enemy[] enemies)
    {
        Collider2D[] playerBulletCols = Cache.Colliders;

        int overlapCount = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, y1), new Vector2(x2, y2), playerBulletCols, LayerMasks.Enemy);
        int enemyCount = 0;

        for (int i = 0; i < overlapCount; i++)
        {
            Collider2D col = playerBulletCols[i];

            if (ColliderHelper.IsEnemy(col))
            {
                Enemy enemy = col.GetComponent<Enemy>();
                if (enemy.Damageable && enemy.CanDamagedBy(BulletType.PlayerBullet))
                    enemies[enemyCount++] = enemy;
            }
        }

        return enemyCount;
    }

    public static int GetDamageables(float x1, float y1, float x2, float y2, IDamageable[] damageables)
    {
        Collider2D[] playerBulletCols = Cache.Colliders;

        int overlapCount = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, y1), new Vector2(x2, y2), playerBulletCols, LayerMasks.DefaultOrEnemy);
        int damageableCount = 0;

        for (int i = 0; i < overlapCount; i++)
        {
            IDamageable damageable = playerBulletCols[i].GetComponent<IDamageable>();
            if (damageable != null && damageable.CanDamagedBy(ObjectType.Player))
                damageables[damageableCount++] = damageable;
        }

        return damageableCount;
    }

    public static void TraverseDamageableObjects(float x1, float y1, float x2, float y2, System.Func<Collider2D, IDamageable, bool> callback)
    {
        Collider2D[] playerBulletCols = Cache.Colliders;

        // No layer mask is given here, so colliders on every layer are considered.
        int overlapCount = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, y1), new Vector2(x2, y2), playerBulletCols) ;
        for (int i = 0; i < overlapCount; i++)
        {
            var col = playerBulletCols[i];
            IDamageable damageable = col.GetComponent<IDamageable>();
            // The callback returns false to stop the walk early.
            if (damageable != null && !callback(col, damageable))
                break;
        }
    }

    public static void TraverseDamageableObjects(float x1, float y1, float x2, float y2, System.Action<Collider2D, IDamageable> callback)
    {
        Collider2D[] playerBulletCols = Cache.Colliders;

        int overlapCount = Physics2D.OverlapAreaNonAlloc(new Vector2(x1, y1), new Vector2(x2, y2), playerBulletCols);
        for (int i = 0; i < overlapCount; i++)
        {
            var col = playerBulletCols[i];
            IDamageable damageable = col.GetComponent<IDamageable>();
            if (damageable != null)
                callback(col, damageable);
        }
    }

    public static void SplashDamage(Enemy[] enemies, int count, Player player, int damage, int force, HDirection direction)
    {
        // With no direction, each enemy is pushed away from the player; an enemy level with the
        // player in x is pushed Right.
        if (direction.IsNone())
        {
            float xPlayer = player.transform.position.x;

            for (int i = 0; i < count; i++)
            {
                Enemy enemy = enemies[i];

                if (enemy.transform.position.x < xPlayer)
                    enemy.OnDamaged(player, damage, force, HDirection.Left);
                else
                    enemy.OnDamaged(player, damage, force, HDirection.Right);
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                Enemy enemy = enemies[i];
                enemy.OnDamaged(player, damage, force, direction);
            }
        }
    }
}
