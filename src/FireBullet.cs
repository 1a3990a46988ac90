using UnityEngine;

/// <summary>
/// Special-skill fire on an enemy: it stays on the target and burns it every _interval for
/// _burnTime seconds, then goes out; it also goes out when the target dies.
/// </summary>
public class FireBullet : MonoBehaviour
{
    [SerializeField]
    private int _damage = 1;
    [SerializeField]
    private float _interval = 0.5f;
    [SerializeField]
    private float _burnTime = 3;

    private Enemy _target;
    private float _offsetX;
    private float _remainTime;
    private float _tickTime;

    /// <summary>
    /// position is the target's point the fire is set at; the fire rides on platform, if given,
    /// and keeps its x offset from the target.
    /// </summary>
    public void Construct(Enemy target, Vector3 position, Platform platform)
    {
        _target = target;
        _offsetX = transform.position.x - position.x;
        _remainTime = _burnTime;
        _tickTime = _interval;

        if (platform != null)
        {
            transform.SetParent(platform.transform, true);
        }
    }

    /// <summary>
    /// Each burn is a hit from the hero carrying the burn time left.
    /// </summary>
    private void Update()
    {
        if (_target == null || _target.Died)
        {
            Destroy(gameObject);
            return;
        }

        transform.SetPositionX(_target.transform.position.x + _offsetX);

        float deltaTime = Time.deltaTime;
        _remainTime -= deltaTime;
        _tickTime -= deltaTime;
        if (_tickTime <= 0)
        {
            _tickTime += _interval;
            DamageData data = DamageData.Create(MainGame.MainPlayer, _damage, 0, HDirection.None);
            data.SetBurnTime(_remainTime);
            _target.OnDamaged(data);
            data.ReturnToPool();
        }

        if (_remainTime <= 0)
        {
            Destroy(gameObject);
        }
    }
}
