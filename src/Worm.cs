/*
 * Drives a worm enemy that slides up and down a fixed vertical span hanging below a top point,
 * with a filament sprite drawn along that span. OnStart clamps the worm into the span and sizes
 * the first leg. It then starts a mover whose completion callback reverses direction and queues a
 * full-span leg, so the worm keeps bouncing between the ends. Per-frame behaviour sits in a
 * swappable callback (walk, stun or die) that OnFixedUpdate runs. The worm type decides what
 * contact does: a Hero worm damages a touching player, and other types fire a single bomb bullet
 * and die.
 */
using UnityEngine;

public class Worm : Animal
{
    #region Private Fields

    /// <summary>
    /// Latches on the first bomb bullet, so later triggers or hits on the same worm spawn nothing
    /// more.
    /// </summary>
    private bool _isSpawnBullet;

    [SerializeField]
    private bool _initDown = true;

    [SerializeField]
    private WormTypes _type;

    [SerializeField]
    private float _top;

    [SerializeField]
    [InspectorName("Length")]
    private float _height;

    private float _distanceMax;
    private bool _isStayPlayer;
    private VDirection _vDirection;

    [SerializeField]
    private WormConfig _config;

    /// <summary>
    /// Length of the current leg: the first leg covers only the part of the span toward the
    /// starting direction, and every later leg uses _distanceMax.
    /// </summary>
    private float _distanceCurrent;
    private float _distanceUp = 1;
    private float _distanceDown = 1;
    private float _remainStunTime;

    private VByMover _mover = new VByMover();

    /// <summary>
    /// Starts as a no-op until OnStart switches to walking; Stunning is worked out from which
    /// method this holds.
    /// </summary>
    private System.Action _updateCallback = () => { };

    /// <summary>
    /// Shared by all worms, so the contact coroutine reuses one 0.1 s wait instead of creating one
    /// on each loop.
    /// </summary>
    private static WaitForSeconds _waitForSeconds = new WaitForSeconds(0.1f);

    #endregion

    #region Events

    private void HandlePlayerEnter(WormTypes type, Entity entity)
    {
        // A stunned worm ignores player entry, so it neither deals damage nor bursts; exit has no
        // such guard.
        if (Stunning) return;
        switch (type)
        {
            case WormTypes.Hero:
                _isStayPlayer = true;
                StartCoroutine(UpdateCheckStayCollision());
                break;
            case WormTypes.Bomb:
                SpawnBombBullet(entity);
                break;
        }
    }
    
    private void HandlePlayerExit(WormTypes type, Entity entity)
    {
        switch (type)
        {
            case WormTypes.Hero:
                _isStayPlayer = false;
                break;
            // Every non-Hero type also bursts when the player leaves, not only when the player
            // enters.
            default:
                SpawnBombBullet(entity);
                break;
        }
    }
    
    private void HandleEnemyEnter(WormTypes type, Entity entity)
    {
        switch (type)
        {
            case WormTypes.Bomb:
                SpawnBombBullet(entity);
                break;
        }
    }

    #endregion
    
    #region Override methods
    protected override void OnTriggerEnterPlayer(Collider2D col)
    {
        HandlePlayerEnter(_type, _player);
    }

    protected override void OnTriggerExitPlayer(Collider2D col)
    {
        HandlePlayerExit(_type, col.GetComponent<Entity>());
    }

    protected override void OnTriggerEnterEnemy(Collider2D col)
    {
        HandleEnemyEnter(_type, col.GetComponent<Entity>());
    }
    #endregion

    private void SpawnBombBullet(Entity entity)
    {
        // A target that has already died cannot set off the burst.
        if (entity.Died) return;

        if (_isSpawnBullet == false)
        {
            _isSpawnBullet = true;
            BulletManager.CreateBombBullet(_config.BombBullet, transform.position, this);
            // The exploded worm dies, so its wave and the off-screen pointer let it go; the short
            // delay keeps it while the bullet is created.
            OnDie();
            Destroy(gameObject, 0.1f);
        }
    }

    /// <summary>
    /// Polls every 0.1 s while the player stays. The first time the player is damageable it hits
    /// once, pushing against the player's facing, then clears the flag so the loop ends after the
    /// next wait.
    /// </summary>
    private System.Collections.IEnumerator UpdateCheckStayCollision()
    {
        while (_isStayPlayer)
        {
            if (_player.Damageable)
            {
                _player.OnDamaged(this, _config.Damage, _config.Force, _player.Direction.Reverse());
                _isStayPlayer = false;
            }

            yield return _waitForSeconds;
        }
    }
    
    public override EnemyType EnemyType =>  EnemyType.Worm;

    public override EnemyItem DefaultItem { get { return _config.Item; } }

    public float Top {get { return _top; }set {_top = value; }}
    
    public float Height {get { return _height; }set { _height = value; }}

    public bool InitDown { set { _initDown = value; }}
    
    protected override int ConfigHp { get { return _config.TotalHP; } }

    protected override bool SnapGround { get { return false; } }
    
    public override bool CanBeDamagedByObstacle(ObstacleBehaviour obstacle)
    {
        return false;
    }

    public override bool EnableToOverlap(Player player)
    {
        return true;
    }

    protected override void OnStart()
    {
        // Example: with _top 5, _height 4 and y 2, the span is 1..5, _distanceUp is 3,
        // _distanceDown is 1 and _distanceMax is 4. A worm placed at y 6 is first clamped to 5,
        // which gives 0 and 4.
        var yMax = _top; //the highest point
        var yMin = yMax - _height; //the bottom most point
        var currentPos = transform.position.y; //the current y position

        if (currentPos > yMax)
        {
            currentPos = yMax;
            transform.SetPositionY(currentPos);
        }
        else if (currentPos < yMin)
        {
            currentPos = yMin;
            transform.SetPositionY(currentPos);
        }

        _distanceUp = (_top - currentPos);
        _distanceDown = (Height - _distanceUp);
        
        base.OnStart();
        _distanceMax = _distanceDown + _distanceUp;

        // In that example, a worm with _initDown first moves down 1, and after that every leg
        // covers the full 4.
        if (_initDown)
        {
            _vDirection = VDirection.Down;
            _distanceCurrent = _distanceDown;
        }
        else
        {
            _vDirection = VDirection.Up;
            _distanceCurrent = _distanceUp;
        }

        var sortingOrder = SortingOrder;

        var position = transform.position;
        // Places the filament pieces at the top of the span, _distanceUp above the clamped worm.
        position.y = position.y + _distanceUp;

        var filamentGO = SingletonScriptableObject<PrefabFactory>.Instance.WormFilament.Create(transform.parent, position);
        var filamentTopGO = SingletonScriptableObject<PrefabFactory>.Instance.WormFilamentTop.Create(transform.parent, position);

        var tiledSprite = filamentGO.GetComponent<VTiledSprite>();

        if (tiledSprite != null)
        {
            var count =  Mathf.RoundToInt((Height - Mathf.Epsilon) / Configs.TileHeight);

            tiledSprite.Count = count;
            // The filament is drawn just behind the worm and its top cap just in front of it.
            tiledSprite.SortingOrder = sortingOrder - 1;
        }

        var renderer = filamentTopGO.GetComponent<Renderer>();

        if (renderer != null)
        {
            renderer.sortingOrder = sortingOrder + 1;
        }

        OnWalk();
        Move();
    }

    /// <summary>
    /// Runs as the mover's completion callback. After any leg the worm sits at one end of the span,
    /// so the next leg is the full span in the other direction.
    /// </summary>
    private void ChangeDirection()
    {
        _vDirection = _vDirection.Reverse();
        _distanceCurrent = _distanceMax;
        Move();
    }

    private void Move()
    {
        var speed = _vDirection == VDirection.Down ? _config.SpeedDown : _config.SpeedUp;
        _mover.MoveBy(_distanceCurrent, speed, ChangeDirection);
        _mover.VDirection = _vDirection;
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        _updateCallback();
    }

    public override bool OnDamaged(DamageData data)
    {
        if (_type == WormTypes.Bomb)
        {
            // A Bomb worm takes no damage and bursts instead, with the player as the entity whose
            // Died flag is checked. Types other than Bomb and Hero take no damage but still return
            // true.
            SpawnBombBullet(_player);
        }
        else if (_type == WormTypes.Hero)
        {
            return base.OnDamaged(data);
        }

        return true;
    }

    private void SetUpdate(System.Action callback)
    {
        _updateCallback = callback;
    }

    public override bool Stunning
    {
        // Delegate equality compares target and method, so this is true exactly while UpdateStun
        // is installed.
        get { return _updateCallback == new System.Action(UpdateStun); }
    }

    private void OnWalk()
    {
        AnimationTrigger = TriggerHelper.Walk;
        SetUpdate(UpdateWalk);
    }

    protected override void OnStun(HDirection direction)
    {
        AnimationTrigger = TriggerHelper.Stun;
        _remainStunTime = _config.StunTime;
        // Stunning freezes the worm because UpdateStun never calls UpdateMove. The mover keeps its
        // state, so walking resumes the leg that was interrupted.
        SetUpdate(UpdateStun);
    }

    private void UpdateStun()
    {
        _remainStunTime -= Time.deltaTime;

        if (_remainStunTime <= 0)
        {
            OnWalk();
        }
    }

    protected override void OnDie(HDirection direction = HDirection.None)
    {
        base.OnDie(direction);

        AnimationTrigger = TriggerHelper.Die;
        // Installing the empty UpdateDie stops all movement until the object is destroyed a second
        // later.
        SetUpdate(UpdateDie);
        Destroy(gameObject, 1f);
    }

    private void UpdateDie()
    {
    }

    private void UpdateMove()
    {
        // Translates only on steps where the mover reports movement.
        if (_mover.Update(Time.deltaTime))
        {
            Translate(_mover.DeltaX, _mover.DeltaY);
        }
    }
    
    private void UpdateWalk()
    {
        UpdateMove();
    }
}
