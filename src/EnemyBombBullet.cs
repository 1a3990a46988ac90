/*
 * Short-lived blast area that damages every living entity entering its circle trigger, then
 * removes itself through a delayed action queued by Construct.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class EnemyBombBullet : EnemyBullet
{
    private Entity _bomb;

    public void Construct(Entity bomb)
    {
        _bomb = bomb;

        gameObject.PlayAction(DelayAction.Create(0.1f), delegate { Destroy(gameObject); }, true);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (_bomb == null) return;

        var obj = col.GetComponent<Entity>();
        if (obj != null && !obj.Died)
        {
            // Knockback uses the victim's own facing.
            obj.OnDamaged(_bomb, _damage, _force, obj.Direction);
        }
    }

    private void OnDrawGizmos()
    {
        if (_bomb == null) return;
        GizmosHelper.DrawCircle(transform.position, 1.33f, 10);
    }
}
