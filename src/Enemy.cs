using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AI-controlled entity. It broadcasts EnemySpawned when it starts and EnemyDied when it dies
/// (SpawnItem then drops its Item), can be grabbed by the hero and thrown along a Parabola2 arc,
/// and while flying it hits every other enemy it meets once.
/// </summary>
public abstract class Enemy : Entity
{
    private static readonly Enemy[] EnemyBuffer = new Enemy[Cache.Colliders.Length];

    /// <summary>
    /// Targets are the enemies the off-screen pointer leads to.
    /// </summary>
    [SerializeField]
    private bool _isTarget = true;

    protected Player _player;

    private MoveHelper _moveHelper = new MoveHelper();
    private bool _isGrabbed;
    private bool _isThrown;
    private ThrowData _throwData;
    private HDirection _throwDirection;
    private List<Enemy> _thrownHits = new List<Enemy>();

    public abstract EnemyType EnemyType { get; }

    /// <summary>
    /// The drop of this kind of enemy, from its config.
    /// </summary>
    public abstract EnemyItem DefaultItem { get; }

    protected abstract int ConfigHp { get; }

    public EnemyItem Item { get { return DefaultItem; } }

    public bool IsTarget { get { return _isTarget; } }

    /// <summary>
    /// Set by MainGame once the enemy has been inside the camera.
    /// </summary>
    public bool IsAppeared { get; set; }

    /// <summary>
    /// Only a living enemy standing on the ground, not already held or flying.
    /// </summary>
    public bool CanBeGrabbed { get { return !Died && !_isGrabbed && !_isThrown && IsGround; } }

    /// <summary>
    /// Held or flying after a throw: the hero, not the enemy, moves it.
    /// </summary>
    protected bool IsHeld { get { return _isGrabbed || _isThrown; } }

    /// <summary>
    /// A flying enemy is a bullet, not a target.
    /// </summary>
    public override bool Damageable { get { return !Died && !_isThrown; } }

    public override MoveHelper MoveHelper { get { return _moveHelper; } }

    public override bool CanDamagedBy(BulletType type)
    {
        return !type.IsEnemyBullet();
    }

    public override bool CanDamagedBy(ObjectType type)
    {
        return type.IsPlayer();
    }

    public virtual bool CanBeDamagedByObstacle(ObstacleBehaviour obstacle)
    {
        return true;
    }

    /// <summary>
    /// False: the enemy blocks the hero's way.
    /// </summary>
    public virtual bool EnableToOverlap(Player player)
    {
        return false;
    }

    public override void StopMove()
    {
        _moveHelper.Stop();
    }

    public override void HMoveBy(float delta, float speed, HDirection direction, Action callback)
    {
        _moveHelper.HMoveBy(delta, speed, direction, callback);
    }

    /// <summary>
    /// Health comes from the config before the base setup runs.
    /// </summary>
    protected override void OnStart()
    {
        _player = MainGame.MainPlayer;
        _moveHelper.Owner = transform;
        _hpCmp.Construct(ConfigHp);

        base.OnStart();

        Messenger.Broadcast<Enemy>(EventID.EnemySpawned, this);
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        if (_moveHelper.Update(Time.deltaTime))
        {
            if (_isThrown)
            {
                UpdateThrow(_moveHelper.DeltaX, _moveHelper.DeltaY);
            }
            else
            {
                Translate(_moveHelper.DeltaX, _moveHelper.DeltaY);
            }
        }
    }

    /// <summary>
    /// A hit from the hero, his gun or his skill shows its damage number and hit effect.
    /// </summary>
    public override bool OnDamaged(DamageData data)
    {
        if (!base.OnDamaged(data))
        {
            return false;
        }

        if (data.IsSenderPlayer() || data.IsSenderPlayerGun())
        {
            if (data.IsCritical)
            {
                MainGame.Instance.CreateCriticalDamageText(data.Damage, CenterPosition);
            }
            else
            {
                MainGame.Instance.CreateNormalDamageText(data.Damage, CenterPosition);
            }
        }

        if (data.EffectPrefab != null)
        {
            EffectManager.PlayEffect(data.EffectPrefab, data.GetIntersectionCenter(_collider));
        }

        return true;
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        base.OnDie(direction);

        _isGrabbed = false;
        _isThrown = false;

        Messenger.Broadcast<Enemy>(EventID.EnemyDied, this);
    }

    /// <summary>
    /// Held by the hero: it stops and faces the given way.
    /// </summary>
    public void OnGrabbed(HDirection direction)
    {
        _isGrabbed = true;
        StopMove();
        Direction = direction;
        AnimationTrigger = TriggerHelper.Grabbed;
    }

    /// <summary>
    /// Let go without a throw: it comes round through its stun.
    /// </summary>
    public void OnReleased()
    {
        _isGrabbed = false;
        OnStun(Direction);
    }

    /// <summary>
    /// Flies along data.Parabola; on landing it slides FallSlideDistance and takes Damage/Force,
    /// and the enemies it meets on the way take BulletDamage/BulletForce from the hero.
    /// </summary>
    public void OnThrowed(ThrowData data, HDirection direction)
    {
        _isGrabbed = false;
        _isThrown = true;
        _throwData = data;
        _throwDirection = direction;
        _thrownHits.Clear();

        DetachPlatform();
        _moveHelper.JumpUp(data.Parabola, direction);
        AnimationTrigger = TriggerHelper.Fall;
    }

    protected virtual void OnTriggerEnterPlayer(Collider2D col)
    {
    }

    protected virtual void OnTriggerExitPlayer(Collider2D col)
    {
    }

    protected virtual void OnTriggerEnterEnemy(Collider2D col)
    {
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (Died)
        {
            return;
        }

        if (ColliderHelper.IsPlayer(col))
        {
            OnTriggerEnterPlayer(col);
        }
        else if (ColliderHelper.IsEnemy(col))
        {
            OnTriggerEnterEnemy(col);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (!Died && ColliderHelper.IsPlayer(col))
        {
            OnTriggerExitPlayer(col);
        }
    }

    private void UpdateThrow(float deltaX, float deltaY)
    {
        Collider2D ground = deltaY < 0 ? FindGround(deltaY) : null;
        Translate(deltaX, deltaY);
        if (ground != null)
        {
            Land(ground);
            return;
        }

        HitEnemies();

        // Thrown out of the map.
        if (!IsValidPosition())
        {
            _isThrown = false;
            _hpCmp.Count = 0;
            OnDie(_throwDirection);
        }
    }

    private void Land(Collider2D ground)
    {
        _isThrown = false;
        AttachPlatform(ground);
        _moveHelper.HMoveBy(_throwData.FallSlideDistance, _throwData.Parabola.SpeedX, _throwDirection, null);
        OnDamaged(_player, _throwData.Damage, _throwData.Force, _throwDirection);
    }

    /// <summary>
    /// The platform whose top lies between the feet and deltaY below them, if any.
    /// </summary>
    private Collider2D FindGround(float deltaY)
    {
        float bottom = _collider.Bottom();
        Collider2D ground = MainGame.GetBelowPlatform(_collider.bounds.center.x, bottom, -deltaY);
        return ground != null && ground.Top() <= bottom ? ground : null;
    }

    /// <summary>
    /// Every damageable enemy overlapping this one, each once per throw.
    /// </summary>
    private void HitEnemies()
    {
        float left, top, right, bottom;
        _collider.GetAABB(out left, out top, out right, out bottom);

        int count = BulletHelper.GetAllDamageableEnemies(left, bottom, right, top, EnemyBuffer);
        int hitCount = 0;
        for (int i = 0; i < count; i++)
        {
            Enemy enemy = EnemyBuffer[i];
            EnemyBuffer[i] = null;
            if (enemy != this && !_thrownHits.Contains(enemy))
            {
                _thrownHits.Add(enemy);
                EnemyBuffer[hitCount++] = enemy;
            }
        }

        BulletHelper.SplashDamage(EnemyBuffer, hitCount, _player, _throwData.BulletDamage, _throwData.BulletForce, _throwDirection);
        Array.Clear(EnemyBuffer, 0, hitCount);
    }
}
