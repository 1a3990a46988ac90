/*
 * Enemy attack hitbox that hurts the player once on contact, runs the callback given to Init and
 * then destroys itself; during play its collider is drawn as a gizmo.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class EnemyAirBullet : MonoBehaviour
{
    [SerializeField]
    private int _damage;
    [SerializeField]
    private int _force;
    private Entity _owner;

    private System.Action hitPlayerCallback;

    public void Init(Entity owner, System.Action callback)
    {
        _owner = owner;
        hitPlayerCallback = callback;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Trigger events are ignored once the object is inactive.
        if (!gameObject.activeSelf)
            return;

        if (ColliderHelper.IsPlayer(col))
        {
            var player = col.GetComponent<Player>();
            // Knockback follows the owner's facing, not the relative positions of owner and
            // player.
            if (player != null && player.CanDamagedBy(BulletType.EnemyBullet) && player.Damageable)
            {
                player.OnDamaged(_owner, _damage, _force, _owner.Direction);
                hitPlayerCallback?.Invoke();
                Destroy(this.gameObject);
            }
        }
    }

    private void OnDrawGizmos()
    {
        var col = GetComponent<Collider2D>();
        if (col == null) return;
        if (Application.isPlaying)
        {
            GizmosHelper.DrawCollider(col, Color.green, -1);
        }
    }
}
