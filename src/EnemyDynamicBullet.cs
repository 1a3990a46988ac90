using UnityEngine;

/// <summary>
/// Enemy projectile flying straight at _speed; it hurts the hero on contact, stops at blocks and
/// is gone after _lifeTime seconds.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class EnemyDynamicBullet : EnemyBullet
{
    [SerializeField]
    private float _speed = 5;
    [SerializeField]
    private float _lifeTime = 3;

    private Entity _owner;
    private HDirection _direction;

    public override bool IsDynamic
    {
        get { return true; }
    }

    /// <summary>
    /// The bullet faces its direction: the prefab's scale, mirrored when flying left.
    /// </summary>
    public void Construct(GameObject prefab, Entity owner, HDirection direction)
    {
        _owner = owner;
        _direction = direction;

        Vector3 scale = prefab.transform.localScale;
        scale.x = direction.IsLeft() ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
        transform.localScale = scale;
    }

    private void Update()
    {
        transform.TranslateX(_direction.ToValue() * _speed * Time.deltaTime);

        _lifeTime -= Time.deltaTime;
        if (_lifeTime <= 0)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsPlayer(col))
        {
            var player = col.GetComponent<Player>();
            if (player.CanDamagedBy(BulletType.EnemyBullet) && player.Damageable)
            {
                player.OnDamaged(_owner, _damage, _force, _direction);
                Cancel();
            }
        }
        else if (ColliderHelper.IsBlock(col))
        {
            Cancel();
        }
    }

    public override void Cancel()
    {
        EffectManager.PlayEffect(_collisionEffect, transform.position);
        base.Cancel();
    }
}
