using UnityEngine;

/// <summary>
/// Ground enemy of the soldier kinds (Wolf, Monkey, Puss, Fox, RedBull). Its settings come from
/// ConfigFactory by the kind, level and difficulty its prefab sets. It appears as _appearType says,
/// stands until the hero is in its detect range, then faces him and walks to him, and attacks
/// through its enemy bullet, as its attack type says, each time the attack delay has passed while
/// he is in its attack range.
/// </summary>
public class Soldier : Animal
{
    #region Private Fields

    [SerializeField]
    private EnemyType _enemyType = EnemyType.Wolf;

    [SerializeField]
    private int _level = 1;

    [SerializeField]
    private DifficultType _difficultType = DifficultType.Normal;

    [SerializeField]
    private EnemyAppearType _appearType;

    /// <summary>
    /// A static (a hitbox in front of it) or dynamic (a projectile) enemy bullet.
    /// </summary>
    [SerializeField]
    private GameObject _bullet;

    /// <summary>
    /// Played where it appears, for the Effect appear type.
    /// </summary>
    [SerializeField]
    private GameObject _appearEffect;

    private SoldierConfig _config;

    private Collider2D _fallGround;
    private float _appearX;
    private float _remainTime;
    private float _remainAttackTime;
    private bool _isWalking;

    private System.Action _updateCallback = () => { };

    #endregion

    public override EnemyType EnemyType { get { return _enemyType; } }

    public override EnemyItem DefaultItem { get { return _config.Item; } }

    protected override int ConfigHp { get { return _config.TotalHP; } }

    /// <summary>
    /// Set by whoever creates it, before it starts.
    /// </summary>
    public EnemyAppearType AppearType { set { _appearType = value; } }

    public override bool Stunning
    {
        get { return _updateCallback == new System.Action(UpdateStun); }
    }

    protected override void Awake()
    {
        base.Awake();

        _config = SingletonScriptableObject<ConfigFactory>.Instance.GetSoldierConfig(_enemyType, _level, _difficultType);
    }

    protected override void OnStart()
    {
        base.OnStart();

        _remainAttackTime = _config.AttackDelay;
        Appear();
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        if (!IsHeld)
        {
            _updateCallback();
        }
    }

    private void SetUpdate(System.Action callback)
    {
        _updateCallback = callback;
    }

    #region Appear

    /// <summary>
    /// Starts where it was placed, standing on the platform below: there at once (None), with its
    /// effect (Effect), dropping onto it from the top of the camera (Fall), or running in to it
    /// from the camera's edge on its side of the hero (Run).
    /// </summary>
    private void Appear()
    {
        switch (_appearType)
        {
            case EnemyAppearType.Effect:
                EffectManager.PlayEffect(_appearEffect, transform.position);
                AnimationTrigger = TriggerHelper.Appear;
                break;
            case EnemyAppearType.Fall:
                _fallGround = Ground;
                DetachPlatform();
                transform.SetPositionY(CameraManager.CameraTop);
                AnimationTrigger = TriggerHelper.Fall;
                SetUpdate(UpdateFall);
                return;
            case EnemyAppearType.Run:
                _appearX = transform.position.x;
                float width = _collider.bounds.size.x;
                transform.SetPositionX(_appearX < _player.transform.position.x ? CameraManager.CameraLeft - width : CameraManager.CameraRight + width);
                Direction = (_appearX - transform.position.x).ToHDirection();
                AnimationTrigger = TriggerHelper.Walk;
                SetUpdate(UpdateRun);
                return;
        }

        OnChase();
    }

    private void UpdateFall()
    {
        Translate(0, -_config.FallSpeed * Time.deltaTime);

        if (_collider.Bottom() <= _fallGround.Top())
        {
            AttachPlatform(_fallGround);
            EffectManager.PlayLandingEffect(transform);
            OnChase();
        }
    }

    private void UpdateRun()
    {
        float step = _config.WalkSpeed * Time.deltaTime;
        float distance = _appearX - transform.position.x;
        Translate(Mathf.Clamp(distance, -step, step), 0);

        if (Mathf.Abs(distance) <= step)
        {
            OnChase();
        }
    }

    #endregion

    #region Chase and attack

    private void OnChase()
    {
        _isWalking = false;
        SetUpdate(UpdateChase);
    }

    /// <summary>
    /// Stands while the hero is out of its detect range; its attack delay runs only while he is in
    /// it.
    /// </summary>
    private void UpdateChase()
    {
        bool walk = false;
        if (_player.IsOverlap(transform, _config.DetectRange))
        {
            _remainAttackTime -= Time.deltaTime;
            Direction = (_player.transform.position.x - transform.position.x).ToHDirection();

            if (!_player.IsOverlap(transform, _config.AttackRange))
            {
                // It keeps to its platform.
                walk = Direction.IsLeft() ? _collider.Left() > _platform.Left() : _collider.Right() < _platform.Right();
            }
            else if (_remainAttackTime <= 0)
            {
                OnAttack();
                return;
            }
        }

        if (walk)
        {
            Translate(Direction.Convert(_config.WalkSpeed * Time.deltaTime), 0);
        }

        if (walk != _isWalking)
        {
            _isWalking = walk;
            AnimationTrigger = walk ? TriggerHelper.Walk : TriggerHelper.Stand;
        }
    }

    /// <summary>
    /// Normal strikes at once; Prepare strikes after its wind-up, which a hit cancels; Walk and
    /// Roll strike and leave the place, backing away from the hero still facing him (Walk at its
    /// walk speed while striking, Roll kicking then rolling away at its roll speed).
    /// </summary>
    private void OnAttack()
    {
        switch (_config.AttackType)
        {
            case EnemyAttackType.Prepare:
                AnimationTrigger = TriggerHelper.Attack1;
                _remainTime = _config.PrepareTime;
                SetUpdate(UpdatePrepare);
                break;
            case EnemyAttackType.Walk:
                AnimationTrigger = TriggerHelper.WalkAttack;
                Strike();
                Retreat();
                break;
            case EnemyAttackType.Roll:
                AnimationTrigger = TriggerHelper.Attack2;
                Strike();
                Retreat();
                break;
            default:
                AnimationTrigger = TriggerHelper.Attack1;
                Strike();
                OnChase();
                break;
        }
    }

    private void Strike()
    {
        BulletManager.CreateEnemyBullet(_bullet, transform.position, this, Direction);
        _remainAttackTime = _config.AttackDelay;
    }

    private void UpdatePrepare()
    {
        _remainTime -= Time.deltaTime;

        if (_remainTime <= 0)
        {
            Strike();
            OnChase();
        }
    }

    private void Retreat()
    {
        _remainTime = _config.RetreatDistance / RetreatSpeed;
        SetUpdate(UpdateRetreat);
    }

    private float RetreatSpeed
    {
        get { return _config.AttackType == EnemyAttackType.Roll ? _config.RollSpeed : _config.WalkSpeed; }
    }

    private void UpdateRetreat()
    {
        Translate(Direction.Reverse().Convert(RetreatSpeed * Time.deltaTime), 0);
        _remainTime -= Time.deltaTime;

        if (_remainTime <= 0)
        {
            OnChase();
        }
    }

    #endregion

    #region Damage

    protected override void OnStun(HDirection direction)
    {
        base.OnStun(direction);

        _remainTime = _config.StunTime;
        SetUpdate(UpdateStun);
    }

    private void UpdateStun()
    {
        _remainTime -= Time.deltaTime;

        if (_remainTime <= 0)
        {
            OnChase();
        }
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        base.OnDie(direction);

        SetUpdate(UpdateDie);
        // Gives the die animation one second before removal.
        Destroy(gameObject, 1f);
    }

    private void UpdateDie()
    {
    }

    #endregion
}
