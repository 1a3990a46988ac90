using UnityEngine;

/// <summary>
/// Gun bullet flying straight along its direction; it hits the first enemy it meets, or every
/// enemy on its way when it passes through, and is gone after _distance.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class LinearGunBullet : PlayerBullet
{
    [SerializeField]
    private float _speed = 15;
    [SerializeField]
    private float _distance = 10;

    private Collider2D _collider;
    private HDirection _direction;
    private bool _passThrough;
    private GameObject _hitEffect;
    private float _travelled;

    private void Awake()
    {
        _collider = GetComponent<Collider2D>();
    }

    public void Construct(HDirection direction, int damage, bool passThrough, GameObject hitEffect)
    {
        _direction = direction;
        _damage = damage;
        _passThrough = passThrough;
        _hitEffect = hitEffect;
        _travelled = 0;
        transform.SetFlipX(direction.IsLeft());
    }

    private void Update()
    {
        float step = _speed * Time.deltaTime;
        transform.TranslateX(_direction.ToValue() * step);
        _travelled += step;
        if (_travelled >= _distance)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The bullet itself is the sender, so the target can tell a gun hit (IsSenderPlayerGun).
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!ColliderHelper.IsEnemy(col))
        {
            return;
        }

        var enemy = col.GetComponent<Enemy>();
        if (!enemy.Damageable || !enemy.CanDamagedBy(BulletType.PlayerBullet))
        {
            return;
        }

        DamageData data = DamageData.Create(this, _damage, _force, _direction);
        data.SetAABB(_collider);
        data.SetEffectPrefab(_hitEffect);
        enemy.OnDamaged(data);
        data.ReturnToPool();

        if (!_passThrough)
        {
            Destroy(gameObject);
        }
    }
}
