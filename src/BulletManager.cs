/*
 * Central spawn point for player and enemy projectiles, choosing how each is made from the
 * component type on its prefab. Player bullets and static enemy bullets are built by calling
 * Construct on the prefab's own component, without instantiating the prefab here. Dynamic, air,
 * bomb and fire bullets are instantiated, positioned and then initialised. ParentTransform sets
 * the parent used by CreateEnemyBullet, CreateBombBullet and CreateFireBullet.
 */
using UnityEngine;

public static class BulletManager
{
    public static readonly Vector3 OffsetFireBullet = new Vector3(0, 0, 0);

    private static Transform _parentTransform;

    public static Transform ParentTransform
    {
        set { _parentTransform = value; }
    }
    
    public static int CreatePlayerBullet(GameObject prefab, Player owner, Vector3 position, HDirection direction,
                                         GameObject damageEffectPrefab = null, bool isForceDamage = false, bool isSpecialSkill = false, bool isCritical = false)
    {
        PlayerBullet bullet = prefab.GetComponent<PlayerBullet>();

        // Only static bullets are built; any other player bullet returns 0. The cast expects every
        // Static bullet to be a PlayerStaticBullet.
        if (bullet.Static)
        {
            PlayerStaticBullet staticBullet = (PlayerStaticBullet)bullet;
            return staticBullet.Construct(owner, position, direction, damageEffectPrefab, isForceDamage, isSpecialSkill, isCritical);
        }

        return 0;
    }

    public static int CreatePlayerBullet(GameObject prefab, Player owner, Vector3 position, HDirection direction, int damage,
                                         GameObject damageEffectPrefab = null, bool isForceDamage = false, bool isSpecialSkill = false, bool isCritical = false)
    {
        PlayerBullet bullet = prefab.GetComponent<PlayerBullet>();

        if (bullet.Static)
        {
            PlayerStaticBullet staticBullet = (PlayerStaticBullet)bullet;
            return staticBullet.Construct(owner, position, direction, damage, damageEffectPrefab, isForceDamage, isSpecialSkill, isCritical);
        }

        return 0;
    }

    public static void CreateEnemyBullet(GameObject prefab, Vector3 position, Entity owner, HDirection direction, bool forceDamage = false)
    {
        EnemyBullet bullet = prefab.GetComponent<EnemyBullet>();

        // A bullet that is neither static nor dynamic is not spawned.
        if (bullet.IsStatic)
        {
            EnemyStaticBullet staticBullet = (EnemyStaticBullet)bullet;
            staticBullet.Construct(position, owner, direction, forceDamage);
        }
        else if (bullet.IsDynamic)
        {
            GameObject dynamicBulletObj = prefab.Create(_parentTransform, position);
            EnemyDynamicBullet dynamicBullet = dynamicBulletObj.GetComponent<EnemyDynamicBullet>();
            dynamicBullet.Construct(prefab, owner, direction);
        }
    }

    public static GameObject CreateEnemyAirBullet(GameObject prefab, Entity owner, System.Action callback)
    {
        var bullet = GameObject.Instantiate(prefab).GetComponent<EnemyAirBullet>();
        bullet.Init(owner, callback);
        var position = owner.transform.position;
        // The prefab's own x position acts as a forward offset, mirrored unless the owner faces
        // Right: owner x 4 with prefab x 1.5 gives 5.5 facing right and 2.5 otherwise.
        if(owner.Direction == HDirection.Right)
        {
            position.x += prefab.transform.position.x;
        }
        else
        {
            position.x -= prefab.transform.position.x;
        }
        bullet.transform.position = position;
        return bullet.gameObject;
    }

    public static void CreateThrowBombBullet(GameObject prefab, Vector3 position, Entity owner, HDirection direction, Vector3 throwDestination)
    {
        BombBullet bullet = prefab.Create(null, position).GetComponent<BombBullet>();
        bullet.Init(owner, direction);
        // Throw with no target sets the velocity from the bomb's configured throw force and the
        // given direction.
        bullet.Throw();
    }

    public static void CreateBombBullet(GameObject prefab, Vector2 position, Entity owner)
    {
        GameObject go = prefab.Create(_parentTransform, position);
        EnemyBombBullet bullet = go.GetComponent<EnemyBombBullet>();
        EffectManager.PlayLandingEffect(owner.transform);
        bullet.Construct(owner);
    }

    public static void CreateFireBullet(Enemy target, Vector3 position, Platform platform = null)
    {
        GameObject prefab = SingletonScriptableObject<PrefabFactory>.Instance.FireBullet;
        // OffsetFireBullet is zero, so the bullet spawns at the given position.
        GameObject fireBullet = prefab.Create(_parentTransform, position + OffsetFireBullet);
        fireBullet.GetComponent<FireBullet>().Construct(target, position, platform);
    }
}
