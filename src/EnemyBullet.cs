/*
 * Base enemy projectile holding damage, knockback force and a collision effect; IsStatic and
 * IsDynamic default to false and decide how BulletManager spawns it.
 */
using UnityEngine;

public class EnemyBullet : BaseEnemyBullet
{
    [SerializeField]
    protected GameObject _collisionEffect;
    [SerializeField]
    protected int _damage = 1;
    [SerializeField]
    protected int _force = 1;

    public int Damage
    {
        get { return _damage; }
    }

    public int Force
    {
        get { return _force; }
    }

    public virtual bool IsStatic
    {
        get { return false; }
    }

    public virtual bool IsDynamic
    {
        get { return false; }
    }
}
