using UnityEngine;

/// <summary>
/// Flying enemy. Its settings come from ConfigFactory by the level its prefab sets. It keeps to the
/// height it starts at and flies toward the hero; once he is within its attack distance and its
/// attack delay has passed, it dives at him with its air bullet, then flies back up.
/// </summary>
public class Bird : Animal
{
    #region Private Fields

    [SerializeField]
    private int _level = 1;

    /// <summary>
    /// The EnemyAirBullet it dives with.
    /// </summary>
    [SerializeField]
    private GameObject _bullet;

    private BirdConfig _config;

    private GameObject _airBullet;
    private float _flyY;
    private Vector3 _target;
    private float _remainTime;

    private System.Action _updateCallback = () => { };

    #endregion

    public override EnemyType EnemyType { get { return EnemyType.Bird; } }

    public override EnemyItem DefaultItem { get { return _config.Item; } }

    protected override int ConfigHp { get { return _config.TotalHP; } }

    protected override bool SnapGround { get { return false; } }

    protected override void Awake()
    {
        base.Awake();

        _config = SingletonScriptableObject<ConfigFactory>.Instance.GetBirdConfig(_level);
    }

    protected override void OnStart()
    {
        base.OnStart();

        _flyY = transform.position.y;
        OnFly();
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        _updateCallback();
    }

    private void SetUpdate(System.Action callback)
    {
        _updateCallback = callback;
    }

    private void OnFly()
    {
        AnimationTrigger = HashDictionary.Fly;
        _remainTime = _config.AttackDelay;
        SetUpdate(UpdateFly);
    }

    private void UpdateFly()
    {
        _remainTime -= Time.deltaTime;

        float distance = _player.transform.position.x - transform.position.x;
        Direction = distance.ToHDirection();

        if (Mathf.Abs(distance) > _config.AttackDistance)
        {
            Translate(Direction.Convert(_config.FlySpeed * Time.deltaTime), 0);
        }
        else if (_remainTime <= 0)
        {
            OnAttack();
        }
    }

    /// <summary>
    /// Dives at the hero's centre as it is now, its air bullet riding along; a hit on the hero ends
    /// the dive.
    /// </summary>
    private void OnAttack()
    {
        _target = _player.CenterPosition;
        AnimationTrigger = TriggerHelper.Attack1;
        _airBullet = BulletManager.CreateEnemyAirBullet(_bullet, this, OnRise);
        _airBullet.transform.SetParent(transform, true);
        SetUpdate(UpdateDive);
    }

    private void UpdateDive()
    {
        if (MoveTo(_target.x, _target.y, _config.AttackSpeed))
        {
            OnRise();
        }
    }

    private void OnRise()
    {
        RemoveAirBullet();
        AnimationTrigger = HashDictionary.Fly;
        SetUpdate(UpdateRise);
    }

    private void UpdateRise()
    {
        if (MoveTo(transform.position.x, _flyY, _config.FlySpeed))
        {
            OnFly();
        }
    }

    /// <summary>
    /// Moves one step toward the point; true once there.
    /// </summary>
    private bool MoveTo(float x, float y, float speed)
    {
        Vector2 offset = new Vector2(x - transform.position.x, y - transform.position.y);
        float step = speed * Time.deltaTime;
        float distance = offset.magnitude;

        if (distance > step)
        {
            offset = offset * (step / distance);
        }
        Translate(offset.x, offset.y);
        return distance <= step;
    }

    private void RemoveAirBullet()
    {
        // The bullet is gone already when it hit the hero.
        if (_airBullet != null)
        {
            Destroy(_airBullet);
        }
    }

    protected override void OnStun(HDirection direction)
    {
        base.OnStun(direction);

        RemoveAirBullet();
        _remainTime = _config.StunTime;
        SetUpdate(UpdateStun);
    }

    private void UpdateStun()
    {
        _remainTime -= Time.deltaTime;

        if (_remainTime <= 0)
        {
            OnRise();
        }
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        base.OnDie(direction);

        RemoveAirBullet();
        SetUpdate(UpdateDie);
        // Gives the die animation one second before removal.
        Destroy(gameObject, 1f);
    }

    private void UpdateDie()
    {
    }
}
