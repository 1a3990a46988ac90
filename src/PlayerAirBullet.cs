/*
 * Reports air-attack hits back to the player that owns this hitbox. Setting Owner plays the
 * owner's configured air attack effect at this transform. After that, each trigger contact calls
 * the owner's OnAirAttackHitEnemy with the center of the collider overlap. A contact counts if it
 * is an enemy that player bullets can damage, or any other IDamageable that accepts the player.
 */
using UnityEngine;
using UnityEngine.Assertions;
using DG.Tweening;

[RequireComponent(typeof(BoxCollider2D))]
public class PlayerAirBullet : MonoBehaviour
{
    #region Private fields
    private Player _owner;
    private Collider2D _collider;
    #endregion

    #region Properties
    public Player Owner
    {
        set
        {
            _owner = value;            
            if (_owner != null)
            {
                EffectManager.PlayAirAttack(_owner.Config.AirAttackEffect, transform);
            }
        }
    }
    #endregion

    #region Unity methods
    private void Awake()
    {
        _collider = GetComponent<Collider2D>();        
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!gameObject.activeSelf)
            return;

        if (ColliderHelper.IsEnemy(col))
        {
            var enemy = col.GetComponent<Enemy>();
            if (enemy != null &&
                enemy.CanDamagedBy(BulletType.PlayerBullet) &&
                enemy.Damageable)
            {
                // Owner must be set before contacts arrive, since every hit is passed straight to
                // it.
                _owner.OnAirAttackHitEnemy(_collider.GetIntersectionCenter(col));
            }
        }
        else
        {
            var damageable = col.GetComponent<IDamageable>();
            if (damageable != null && damageable.CanDamagedBy(ObjectType.Player))
            {
                _owner.OnAirAttackHitEnemy(_collider.GetIntersectionCenter(col));
            }
        }
    }

    private void OnDrawGizmos()
    {
        // Falls back to GetComponent so gizmos work even before Awake has cached the collider,
        // though drawing only happens in play mode.
        var c = _collider;
        if (c == null)
        {
            c = GetComponent<Collider2D>();
            if (c == null)
                return;
        }
        
        if (Application.isPlaying)
            GizmosHelper.DrawCollider(c, Color.green);
    }
    #endregion
}
