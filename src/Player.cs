/*
 * Drives the hero character. Unity trigger events and Messenger button events are passed to the
 * active PlayerAgent. That agent is one of a fixed set of state objects, each built against this
 * player, and SetAgent switches between them. Each fixed step moves the body through MoveHelper,
 * corrects the motion with CollisionHelper, checks the valid area, and ticks the gun and
 * immortality timers. The late step then runs collisions, the buffered action button and the
 * agent. HP, mana, shield and extra mana live in components whose changes are broadcast, and
 * losses drain shield or extra mana first. OnStart builds the air bullet, components, agents, gun
 * and damage tables that later calls rely on.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Player : Entity
{
    /// <summary>
    /// Seeded from the config in InitMove and read by Walk, JumpUp and JumpDown. OnJumpUp
    /// overwrites the height and vertical speed for each jump, so a spike bounce's values stay in
    /// place until the next OnJumpUp.
    /// </summary>
    private float _jumpHeight;
    private float _speedX;
    private float _speedY;

    private CollisionHelper _collisionHelper = new CollisionHelper();

    /// <summary>
    /// Seconds since the buffered action button was pressed, or -1 when nothing is buffered.
    /// UpdateController drops the button once this reaches ActionButtonCacheTime.
    /// </summary>
    private float _actionButtonTime = -1;
    /// <summary>
    /// Air-attack delay timer: -1 means idle. OnAirAttackHitEnemy sets it to 0, and
    /// UpdateController counts it up. It blocks CanAirAttack until it reaches AirAttackMinTime.
    /// </summary>
    private float _airAttackTime = -1;

    /// <summary>
    /// Reflects only the last SetControlEnabled call. _inputEnabled is also switched by Play,
    /// death, revive and game end, and it is the one ControlEnabled reads.
    /// </summary>
    private bool _isControlEnabled = true;
    private ManaComponent _manaCmp = new ManaComponent();
    private ExtraManaComponent _extraManaCmp = new ExtraManaComponent();
    private ShieldComponent _shieldCmp = new ShieldComponent();
    private PlayerGrabber _grabber = new PlayerGrabber();
    private MoveHelper _moveHelper = new MoveHelper();
    /// <summary>
    /// The enemy held by the grab state. It is cleared by ReleaseEnemy, ThrowEnemy or OnEnemyDied,
    /// each of which nulls the field.
    /// </summary>
    private Enemy _grabbedEnemy = null;
    private HDirection _throwDirection = HDirection.None;
    private Collider2D _slipCollider;

    /// <summary>
    /// The navigation and action fields are the buttons acted on while control is enabled. The
    /// holding fields follow physical press state even while control is disabled, so UpdateControl
    /// can resync after a pause or force-stand.
    /// </summary>
    private ControlButtonType _navigationButton;
    private ControlButtonType _actionButton;
    private ControlButtonType _holdingNavigationButton;
    private ControlButtonType _holdingActionButton;

    private bool _inputEnabled;

    [SerializeField] private PlayerConfig _config;
    private PlayerSkinComponent _playerSkinCmp;

    /// <summary>
    /// A 5 degree upward tilt. The left vector mirrors only x, so both directions keep the same
    /// upward y component.
    /// </summary>
    private readonly static float HorizontalShakeAngle = 5 * Mathf.Deg2Rad;
    private static readonly Vector3 HShakeRightDir = new Vector3(Mathf.Cos(HorizontalShakeAngle), Mathf.Sin(HorizontalShakeAngle));
    private static readonly Vector3 HShakeLeftDir = new Vector3(-HShakeRightDir.x, HShakeRightDir.y);

    private GunController _gunController = null;
    private PlayerAirBullet _airBullet = null;
    /// <summary>
    /// Each agent is one state of the hero. Only the one in _agent is active, and InitAgents
    /// constructs all of them with this player.
    /// </summary>
    private PlayerStand _standAgent = new PlayerStand();
    private PlayerWalk _walkAgent = new PlayerWalk();
    private PlayerJumpUp _jumpUpAgent = new PlayerJumpUp();
    private PlayerJumpDown _jumpDownAgent = new PlayerJumpDown();
    private PlayerFall _fallAgent = new PlayerFall();
    private PlayerStun _stunAgent = new PlayerStun();
    private PlayerGroundShooting _groundShootingAgent = new PlayerGroundShooting();
    private PlayerGroundAttack _groundAttackAgent = new PlayerGroundAttack();
    private PlayerAirAttack _airAttackAgent = new PlayerAirAttack();
    private PlayerAirBackward _airBackwardAgent = new PlayerAirBackward();
    private PlayerSkill _skillAgent = new PlayerSkill();
    private PlayerFallDown _fallDownAgent = new PlayerFallDown();
    private PlayerSlip _slipAgent = new PlayerSlip();
    private PlayerDie _dieAgent = new PlayerDie();
    private PlayerGrab _grabAgent = new PlayerGrab();
    private PlayerThrow _throwAgent = new PlayerThrow();
    private PlayerAutoRun _autoRunAgent = new PlayerAutoRun();

    /// <summary>
    /// Starts as a placeholder, so the first SetAgent can call OnExit on it like on any agent.
    /// </summary>
    private PlayerAgent _agent = PlayerAgent.Null;
    /// <summary>
    /// Set only when SetAgent actually changes agent. It is null before the first change, and
    /// PrevState maps that to PlayerState.None.
    /// </summary>
    private PlayerAgent _prevAgent;

    /// <summary>
    /// Set by ForceStand and cleared by Resume. While it is set, ControlEnabled is false and button
    /// presses are only recorded as held.
    /// </summary>
    private bool _isForceStand;

    /// <summary>
    /// Remaining invulnerable seconds. Only values above 0 count down in OnFixedUpdate, so the -1
    /// set on a win never expires. Fallable requires exactly 0.
    /// </summary>
    private float _immortalTime;

    /// <summary>
    /// The last safe standing point and facing, recorded by SaveGroundInfo on static platforms.
    /// OnRevive respawns the hero here.
    /// </summary>
    private Vector3 _lastGroundPos;
    private HDirection _lastGroundDirection;

    /// <summary>
    /// Reset to None at the start of each OnFixedUpdate. A flag set in between, such as
    /// IgnoreLandingPlatform from OnHitSpike, only lasts until the next fixed step.
    /// </summary>
    private PlayerFlag _flags;

    // Damage
    private int[] _groundAttackDamages = null;
    /// <summary>
    /// Damage per hit of the air combo, indexed by hit number minus one. The last entry holds the
    /// critical value.
    /// </summary>
    private int[] _airAttackDamages = null;
    private int _normalGunDamage = 0;
    private int _specialGunDamage = 0;

    // AI
    private ThrowData _throwData = new ThrowData();
    private bool _isAutoRun;

    public override ObjectType Type { get { return ObjectType.Player; } }

    public override bool IsPlayer { get { return true; } }

    /// <summary>
    /// The hero can be knocked into a fall only while not immortal. Both the timed revive value and
    /// the -1 win value block this.
    /// </summary>
    public override bool Fallable { get { return _immortalTime == 0; } }

    public Player()
    {
        // Jumping is allowed from construction; ExecActionButton checks this before any jump or
        // double jump.
        JumpEnabled = true;
    }

    /// <summary>
    /// Connects CollisionHelper's platform events to this player's handlers. OnStart calls it after
    /// InitAgents, so every handler can safely forward to _agent.
    /// </summary>
    private void InitCollision()
    {
        _collisionHelper.Construct(this);
        _collisionHelper.OnLandingPlatform = OnLandingPlatform;
        _collisionHelper.OnChangePlatform = OnChangePlatform;
        _collisionHelper.OnStickPlatform = OnStickPlatform;
        _collisionHelper.OnHitPlatform = OnHitPlatform;
        _collisionHelper.OnOutOfPlatform = OnOutOfPlatform;
        _collisionHelper.OnLostPlatform = OnLostPlatform;
    }

    /// <summary>
    /// Dispatches by collider category. Touching the platform already attached refreshes the saved
    /// ground and restarts the helper with it; any other platform is handed to the helper as a new
    /// contact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsPlatform(col))
        {
            if (col == _platform)
            {
                SaveGroundInfo();
                _collisionHelper.OnStart(col);
            }
            else
            {
                _collisionHelper.OnTriggerEnterPlatform(col);
            }
        }
        else if (ColliderHelper.IsBlock(col))
        {
            // A block named "Min" stops the hero only while moving left (DeltaX < 0); every other
            // block stops him only while moving right. Moving away from a block's face therefore
            // never registers a hit.
            if (col.name == "Min")
            {
                if (DeltaX < 0)
                {
                    _collisionHelper.OnTriggerEnterBlock(col);
                }
            }
            else
            {
                if (DeltaX > 0)
                {
                    _collisionHelper.OnTriggerEnterBlock(col);
                }
            }
        }
        else if (ColliderHelper.IsEnemy(col))
        {
            // Enemy contact goes both to the collision helper and to the active agent, which can
            // react, for example by grabbing.
            _collisionHelper.OnTriggerEnterEnemy(col);
            _agent.OnEnterEnemy(col);
        }
        else if (ColliderHelper.IsItem(col))
        {
            OnTriggerEnterItem(col);
        }
        else if (ColliderHelper.IsObstacle(col))
        {
            _agent.OnEnterObstacle(col);
        }
        else
        {
            // Any collider outside the known categories is left to the collision helper.
            _collisionHelper.OnTriggerEnter(col);
        }
    }

    /// <summary>
    /// Leaving the attached platform detaches it. After the category dispatch, the collision helper
    /// receives every exit, whatever the category.
    /// </summary>
    private void OnTriggerExit2D(Collider2D col)
    {
        if (ColliderHelper.IsPlatform(col))
        {
            if (col == _platform)
            {
                DetachPlatform();
            }
        }
        else if (ColliderHelper.IsEnemy(col))
        {
            _agent.OnExitEnemy(col);
        }
        else if (ColliderHelper.IsItem(col))
        {
            OnTriggerExitItem(col);
        }
        _collisionHelper.OnTriggerExit(col);
    }

    /// <summary>
    /// An item that is not ready yet is picked up later through its OnReady callback. The exit
    /// handler clears that callback, so walking off the item before it is ready cancels the pickup.
    /// </summary>
    private void OnTriggerEnterItem(Collider2D col)
    {
        ItemObject item = col.GetComponent<ItemObject>();

        if (item.IsReady)
        {
            OnHitItem(item);
        }
        else
        {
            item.OnReady = () =>
            {
                OnHitItem(item);
            };
        }
    }

    private void OnTriggerExitItem(Collider2D col)
    {
        ItemObject item = col.GetComponent<ItemObject>();
        item.OnReady = null;
    }

    /// <summary>
    /// Item types other than the five listed are ignored.
    /// </summary>
    private void OnHitItem(ItemObject item)
    {
        switch (item.ItemType)
        {
            case ItemType.HP: OnHitHp(item); break;
            case ItemType.Mana: OnHitMana(item); break;
            case ItemType.Coin: OnHitCoin(item); break;
            case ItemType.Gun: OnHitAmmo(item); break;
            case ItemType.Gem: OnHitGem(item); break;
        }
    }

    /// <summary>
    /// A full HP bar only shows a notification and leaves the item in place. HP rises only when
    /// Collect returns true.
    /// </summary>
    private void OnHitHp(ItemObject hp)
    {
        if (Died)
            return;

        if (_hpCmp.IsFull)
        {
            hp.ShowNotification(NotificationText.FullHp);
        }
        else if (hp.Collect())
        {
            _hpCmp.Count += hp.Value;
        }
    }

    /// <summary>
    /// Mana pickups need the special skill unlocked (SpecialSkillLevel &gt; 0); otherwise they show
    /// Locked and stay.
    /// </summary>
    private void OnHitMana(ItemObject mana)
    {
        if (Died)
            return;

        if (SpecialSkillAvailable)
        {
            if (_manaCmp.IsFull)
            {
                mana.ShowNotification(NotificationText.FullMana);
            }
            else if (mana.Collect())
            {
                _manaCmp.Count += mana.Value;
            }
        }
        else
        {
            mana.ShowNotification(NotificationText.Locked);
        }
    }

    /// <summary>
    /// Unlike the HP, mana and ammo handlers, coins and gems are collected even after death.
    /// </summary>
    private void OnHitCoin(ItemObject coin)
    {
        if (coin.Collect())
        {
            GamePrefs.Coin += coin.Value;
        }
    }

    /// <summary>
    /// With no gun unlocked the pickup shows Locked. On collection the gun is reloaded and the HUD
    /// is told shooting is possible again.
    /// </summary>
    private void OnHitAmmo(ItemObject ammo)
    {
        if (Died)
            return;

        if (ammo.IsReady)
        {
            if (_gunController != null)
            {
                if (_gunController.IsFull())
                {
                    ammo.ShowNotification(NotificationText.FullGun);
                }
                else if (ammo.Collect())
                {
                    _gunController.Reload(-1);

                    Messenger.Broadcast(EventID.PlayerShootable, true);
                }
            }
            else
            {
                ammo.ShowNotification(NotificationText.Locked);
            }
        }
    }

    private void OnHitGem(ItemObject gem)
    {
        if (gem.Collect())
        {
            GamePrefs.Gem += gem.Value;
        }
    }

    /// <summary>
    /// Public entry for an item that became ready. The item is collected only if it still overlaps
    /// this player's collider.
    /// </summary>
    public void OnItemReady(ItemObject item)
    {
        if (IsOverlap(item.Collider))
        {
            OnHitItem(item);
        }
    }

    /// <summary>
    /// Positive damage goes through the Hp setter, so the shield absorbs first, and dies only if HP
    /// reaches zero. Negative damage kills outright. Zero damage hurts nothing but still bounces.
    /// Water obstacles skip the snap to the obstacle top on death, and the bounce plays without a
    /// jump sound.
    /// </summary>
    public void OnHitSpike(DamageData data)
    {
        // Stops landing callbacks in this step from attaching a platform while the hero is being
        // thrown up or killed.
        _flags |= PlayerFlag.IgnoreLandingPlatform;

        bool die = false;

        int damage = data.Damage;
        if (damage > 0)
        {
            PlayDamagedEffect();
            Hp -= damage;
            if (_hpCmp.IsEmpty)
            {
                die = true;
            }
        }
        else if (damage < 0)
        {
            _hpCmp.Count = 0;
            die = true;
        }

        Collider2D col = data.Sender.GetComponent<Collider2D>();
        float y = col.Top();

        bool ignore = false;
        ObstacleBehaviour ob = data.CastSender<ObstacleBehaviour>();
        if (ob != null)
        {
            if (ob.ObstacleType.IsWater())
            {
                ignore = true;
            }
        }

        if (die)
        {
            if (!ignore)
            {
                transform.SetPositionY(y);
            }

            _shadow.SetShow(false);
            OnDie(HDirection.None);
        }
        else
        {
            // Resets vertical speed and air-attack state and re-enables the double jump. The
            // bounce height is then measured from the collider bottom to the hazard top plus
            // HoleJumpHeight. For example, a top of 2, a bottom of 1.5 and HoleJumpHeight 3 give a
            // jump of 3.5.
            OnGround();
            OnJumpUp(y - _collider.Bottom() + _config.HoleJumpHeight, _config.HoleJumpSpeedY, false, !ignore);
            SetAnimationTrigger(TriggerHelper.HitHole);
        }
    }

    /// <summary>
    /// The landing sound and effect play even while stunned. A stunned hero returns before the
    /// ground info is saved and before the agent hears about the landing.
    /// </summary>
    private void OnLandingPlatform(Collider2D platform)
    {
        if (_flags.Contains(PlayerFlag.IgnoreLandingPlatform))
        {
            return;
        }

        AttachPlatform(platform);

        SoundManager.PlaySound(SoundID.PlayerLanding);

        EffectManager.PlayLandingEffect(transform);

        if (Stunning)
        {
            return;
        }

        // For a dead hero, a line is cast from 0.1 below the position up to 0.9 above it. If it
        // meets any obstacle, this spot is not saved, and revival uses the previously saved ground
        // instead.
        if (Died)
        {
            bool saveGround = false;

            // Check obstacle up and save data.
            const float Delta = 0.1f;
            const float MaxTop = 1;
            Vector2 start = transform.position;
            start.y -= Delta;
            Vector2 end = start;
            end.y += MaxTop;
            RaycastHit2D[] hits = Cache.RaycastHits;
            int count = Physics2D.LinecastNonAlloc(start, end, hits);
            for (int i = 0; i < count; i++)
            {
                Collider2D col = hits[i].collider;
                if (col.HasComponent<ObstacleBehaviour>())
                {
                    saveGround = true;
                    break;
                }
            }
            if (!saveGround)
            {
                SaveGroundInfo();
            }
        }
        else
        {
            SaveGroundInfo();
        }

        // Landing is true only while the agent handles OnLanding, so agent code can tell a landing
        // from other calls.
        Landing = true;
        _agent.OnLanding();
        Landing = false;
    }

    public bool Landing { get; private set; }

    private void OnChangePlatform(Collider2D platform)
    {
        AttachPlatform(platform);
    }

    private void OnStickPlatform(Collider2D platform)
    {
        _agent.OnStickPlatform();
    }

    private void OnHitPlatform(Collider2D platform)
    {

    }

    private void OnOutOfPlatform(Collider2D platform)
    {
        _agent.OnOutOfPlatform();
    }

    private void OnLostPlatform(Collider2D platform)
    {
        _agent.OnLostPlatform();
    }

    public Enemy GrabbedEnemy { get { return _grabbedEnemy; } }

    public HDirection ThrowDirection { get { return _throwDirection; } }

    public Collider2D SlipCollider { get { return _slipCollider; } }

    public void PlayHorizontalShake()
    {
        // Uses the fixed 5 degree tilted vector on the side the hero faces.
        PlayShake(Direction.IsLeft() ? HShakeLeftDir : HShakeRightDir);
    }

    public void PlayDownShake()
    {
        CameraManager.Instance.DownShake(Direction);
    }

    /// <summary>
    /// Shakes along the last frame's movement. With no movement, it falls back to a horizontal
    /// vector in the facing direction.
    /// </summary>
    public void PlayShake()
    {
        Vector3 dir = transform.position - LastPosition;
        if (dir.x == 0 && dir.y == 0)
        {
            dir.x = Direction.ToValue();
        }

        PlayShake(dir);
    }

    public void PlayShake(Vector3 dir)
    {
        CameraManager.Instance.ElasticShake(dir);
    }

    public ControlButtonType HoldingActionButton
    {
        get { return _holdingActionButton; }
    }

    private bool InputEnabled
    {
        get { return _inputEnabled; }
        set { _inputEnabled = value; }
    }

    public ControlButtonType NavigationButton
    {
        get { return _navigationButton; }
    }

    public ControlButtonType ActionButton
    {
        get { return _actionButton; }
    }

    /// <summary>
    /// True only when the game is not paused, no force-stand is active and input is on.
    /// IsControlEnabled instead reports the last SetControlEnabled value.
    /// </summary>
    public bool ControlEnabled
    {
        get { return !MainGame.Paused && !_isForceStand && _inputEnabled; }
    }

    public bool IsControlEnabled()
    {
        return _isControlEnabled;
    }

    /// <summary>
    /// Enabling also runs UpdateControl, so a direction key held while control was off takes effect
    /// at once.
    /// </summary>
    public void SetControlEnabled(bool enabled)
    {
        _isControlEnabled = enabled;
        _inputEnabled = enabled;

        if (enabled)
        {
            UpdateControl();
        }
    }

    public void ClearActionButton()
    {
        _actionButton = ControlButtonType.None;
        _actionButtonTime = -1;
    }

    /// <summary>
    /// Returns the delay timer to idle and resets the air-attack agent's combo state.
    /// </summary>
    private void ResetAirAttack()
    {
        _airAttackTime = -1;
        _airAttackAgent.Reset();
    }

    /// <summary>
    /// Adds keyboard input and subscribes to button events. DestroyController removes the same
    /// listeners in OnDestroy.
    /// </summary>
    private void InitController()
    {
        gameObject.AddComponent<KeyInput>();

        Messenger.AddListener<ControlButtonType>(EventID.ControlButtonPressed, OnButtonPressed);
        Messenger.AddListener<ControlButtonType>(EventID.ControlButtonReleased, OnButtonReleased);
    }

    private void DestroyController()
    {
        Messenger.RemoveListener<ControlButtonType>(EventID.ControlButtonPressed, OnButtonPressed);
        Messenger.RemoveListener<ControlButtonType>(EventID.ControlButtonReleased, OnButtonReleased);
    }

    /// <summary>
    /// Held state is recorded before the ControlEnabled check, so presses made while control is off
    /// are remembered. If the agent handles an action press it is dropped. Otherwise it stays
    /// buffered, with its timer at 0, for ActionButtonCacheTime, during which ExecActionButton()
    /// can still run it.
    /// </summary>
    private void OnButtonPressed(ControlButtonType type)
    {
        if (type.IsNavigation())
        {
            _holdingNavigationButton = type;
        }
        else if (type.IsAction())
        {
            _holdingActionButton = type;
        }

        if (!ControlEnabled)
        {
            return;
        }

        if (type.IsNavigation())
        {
            _navigationButton = type;
            _agent.OnNavigationButtonPressed(type);
        }
        else if (type.IsAction())
        {
            _actionButton = type;

            if (_agent.OnActionButtonPressed(type))
            {
                _actionButton = ControlButtonType.None;
            }
            else
            {
                _actionButtonTime = 0;
            }
        }
    }

    /// <summary>
    /// Only a release of the active navigation button reaches the agent. Action-button releases
    /// only clear the held state.
    /// </summary>
    private void OnButtonReleased(ControlButtonType type)
    {
        if (_holdingNavigationButton == type)
        {
            _holdingNavigationButton = ControlButtonType.None;
        }
        else if (_holdingActionButton == type)
        {
            _holdingActionButton = ControlButtonType.None;
        }

        if (!ControlEnabled)
        {
            return;
        }

        if (type.IsNavigation() && _navigationButton == type)
        {
            _navigationButton = ControlButtonType.None;
            _agent.OnNavigationButtonReleased(type);
        }
    }

    /// <summary>
    /// Reconciles the active navigation button with the held one. If nothing is active but
    /// something is held, it presses it. If something is active but nothing is held, it releases
    /// it. If both are set, it presses the held one, which also handles a direction switched while
    /// control was off.
    /// </summary>
    private void UpdateControl()
    {
        if (_navigationButton == ControlButtonType.None)
        {
            if (_holdingNavigationButton != ControlButtonType.None) OnButtonPressed(_holdingNavigationButton);
        }
        else if (_holdingNavigationButton == ControlButtonType.None)
        {
            OnButtonReleased(_navigationButton);
        }
        else
        {
            OnButtonPressed(_holdingNavigationButton);
        }
    }

    /// <summary>
    /// Runs each late fixed step. For example, with a cache time of 0.2 s and 0.02 s steps, an
    /// unused press is dropped after about 10 steps. Once the air delay passes AirAttackMinTime, a
    /// buffered attack fires an air attack if CanAirAttack agrees. OnAirAttack then sets the timer
    /// back to -1.
    /// </summary>
    private void UpdateController()
    {
        // Update ActionButton time
        if (_actionButton != ControlButtonType.None)
        {
            _actionButtonTime += Time.deltaTime;
            if (_actionButtonTime >= _config.ActionButtonCacheTime)
            {
                _actionButton = ControlButtonType.None;
            }
        }

        // Update Air attack minimum air time (delay to execute Shooting or Air attack)
        if (_airAttackTime >= 0)
        {
            _airAttackTime += Time.deltaTime;
            if (_airAttackTime >= _config.AirAttackMinTime && _actionButton.IsAttack() && CanAirAttack())
            {
                OnAirAttack();
            }
        }
    }

    public PlayerConfig Config { get { return _config; } }

    /// <summary>
    /// True only for an automatic gun that still has ammo.
    /// </summary>
    public bool CanShootAutomatic
    {
        get
        {
            return _gunController != null && !_gunController.OutOfAmmo && _gunController.Automatic;
        }
    }

    /// <summary>
    /// Capacity of the current gun, or 0 without one.
    /// </summary>
    public int TotalAmmo
    {
        get
        {
            if (_gunController == null)
            {
                return 0;
            }

            return _gunController.MaxAmmo;
        }
    }

    /// <summary>
    /// Reads the ammo defined for the current shooting level in the config, independent of any live
    /// gun controller.
    /// </summary>
    public int GetAmmo()
    {
        GunData data = _config.GetGunData(GamePrefs.ShootingAttackLevel);
        if (data == null)
        {
            return 0;
        }

        return data.Ammo;
    }

    /// <summary>
    /// Setting goes through Reload on the gun controller and does nothing without a gun.
    /// </summary>
    public int Ammo
    {
        get
        {
            if (_gunController == null)
            {
                return 0;
            }

            return _gunController.RemainAmmo;
        }
        set
        {
            if (_gunController != null)
            {
                _gunController.Reload(value);
            }
        }
    }

    /// <summary>
    /// A decrease is taken from extra mana first. For example, with mana 10 set to 7, the loss of 3
    /// is cut from extra mana, and main mana drops only by what PenetrateMana returns for 3. An
    /// increase or no change is written directly.
    /// </summary>
    public int Mana
    {
        get
        {
            return _manaCmp.Count;
        }
        set
        {
            int mana = _manaCmp.Count - value;
            if (mana > 0)
            {
                int penetration = _extraManaCmp.PenetrateMana(mana);
                _extraManaCmp.Count -= mana;
                _manaCmp.Count -= penetration;
            }
            else
            {
                _manaCmp.Count = value;
            }
        }
    }

    public int TotalMana
    {
        get
        {
            return _manaCmp.Total;
        }
    }

    /// <summary>
    /// Mana missing from the maximum; 0 when full.
    /// </summary>
    public int LostMana
    {
        get { return _manaCmp.Total - _manaCmp.Count; }
    }

    public GunController GunController { get { return _gunController; } }

    public PlayerAirBullet AirBullet { get { return _airBullet; } }

    public PlayerGrabber Grabber { get { return _grabber; } }

    /// <summary>
    /// Mirrors the Mana setter with the shield. For example, with HP 10 set to 6, the damage of 4
    /// is cut from the shield, and HP drops only by what PenetrateDamage returns. Healing or an
    /// equal value is written directly.
    /// </summary>
    public override int Hp
    {
        get
        {
            return base.Hp;
        }
        set
        {
            int damage = _hpCmp.Count - value;
            if (damage > 0)
            {
                int penetration = _shieldCmp.PenetrateDamage(damage);
                _shieldCmp.Count -= damage;
                _hpCmp.Count -= penetration;
            }
            else
            {
                _hpCmp.Count = value;
            }
        }
    }

    public int ShieldCount
    {
        get { return _shieldCmp.Count; }
        set { _shieldCmp.Count = value; }
    }

    public int ExtraMana
    {
        get { return _extraManaCmp.Count; }
        set { _extraManaCmp.Count = value; }
    }

    protected override bool HasShadow { get { return true; } }

    public override bool Damageable { get { return _agent.Damageable; } }

    /// <summary>
    /// Indexed by the double jump level clamped to 0..DoubleJumpMaxLevel. Level 0 has none, level 1
    /// is normal, and levels 2 and 3 both give the attack jump. The table has four entries, so the
    /// clamp must stay within 3.
    /// </summary>
    private static DoubleJumpType[] _doubleJumpTypes = new DoubleJumpType[4] {
        DoubleJumpType.None, DoubleJumpType.Normal, DoubleJumpType.Attack, DoubleJumpType.Attack
    };
    public DoubleJumpType DoubleJumpType { get { return _doubleJumpTypes[Mathf.Clamp(GamePrefs.DoubleJumpLevel, 0, Configs.DoubleJumpMaxLevel)]; } }
    public bool JumpEnabled { get; set; }
    private bool DoubleJumpEnabled { get; set; }
    /// <summary>
    /// DoubleJumpEnabled is set by OnGround and cleared by OnDoubleJump, so the hero gets one
    /// double jump per stay in the air.
    /// </summary>
    public bool DoubleJumpable { get { return DoubleJumpEnabled && DoubleJumpType != DoubleJumpType.None; } }
    public bool IsDoubleJump { get; private set; }
    public bool PlayJumpSound { get; private set; }

    public float RemainingHpPercentage { get { return _hpCmp.RemainingPercentage; } }

    /// <summary>
    /// Returns -1 while the special skill is locked, and the gun version returns -1 without a gun,
    /// so callers can tell locked from empty.
    /// </summary>
    public float RemainingManaPercentage { get { return SpecialSkillAvailable ? _manaCmp.RemainingPercentage : -1; } }

    public float RemainingAmmoPercentage { get { return _gunController != null ? _gunController.RemainingAmmoPercentage : -1; } }

    /// <summary>
    /// Players use the extended HP component; SetImmortal casts to this type to toggle
    /// damageability.
    /// </summary>
    protected override HPComponent BuildHPComponent()
    {
        return new ExtraHPComponent();
    }

    /// <summary>
    /// Skin and air bullet come first, and change callbacks are attached before the components are
    /// constructed. Boosters build extra mana and shield at their configured amounts. Without a
    /// booster, a count is reset to 0 only when it is already 0, so an existing count is kept.
    /// </summary>
    protected override void OnStart()
    {
        _playerSkinCmp = GetComponent<PlayerSkinComponent>();
        InitSkin();

        // Create Air bullet object
        GameObject obj = _config.PlayerAirBulletPrefab.CreateLocal(transform.parent);
        _airBullet = obj.GetComponent<PlayerAirBullet>();
        _airBullet.Owner = this;
        _grabber.Construct(this);
        SetShowAirBullet(false);

        // Initiate health point & mana
        _hpCmp.ChangedCallback = (hpCmp) =>
        {
            Messenger.Broadcast<HPComponent>(EventID.PlayerHpChanged, hpCmp);
        };
        _manaCmp.ChangedCallback = (manaCmp) =>
        {
            Messenger.Broadcast<ManaComponent>(EventID.PlayerManaChanged, manaCmp);
        };
        _shieldCmp.ChangedCallback = (shieldCmp) =>
        {
            Messenger.Broadcast<ShieldComponent>(EventID.PlayerShieldChanged, shieldCmp);
        };
        _extraManaCmp.ChangedCallback = (extraManaCmp) =>
        {
            Messenger.Broadcast<ExtraManaComponent>(EventID.PlayerExtraManaChanged, extraManaCmp);
        };
        _manaCmp.Construct(PCInfo.Mana);
        if (GameManager.EnableBoosterMana)
        {
            _extraManaCmp.Construct(SingletonScriptableObject<BoosterConfig>.Instance.ManaAmount);
        }
        else if (ExtraMana == 0)
        {
            _extraManaCmp.Construct(0);
        }
        if (GameManager.EnableBoosterShield)
        {
            _shieldCmp.Construct(SingletonScriptableObject<BoosterConfig>.Instance.ShieldAmount);
        }
        else if (ShieldCount == 0)
        {
            _shieldCmp.Construct(0);
        }

        base.OnStart();

        // Movement, input, agents and collision are set up before OnStand picks the first state.
        // InputEnabled is turned off and straight back on by Play.
        Weight = PCInfo.Weight;

        InitMove();
        InitController();
        InitAgents();
        InitCollision();

        InputEnabled = false;
        Play();
        OnStand();

        // The gun must exist before InitPlayerDamage, which reads its special bullet damage.
        InitGun();
        InitPlayerDamage();

        CheckpointData checkpoint = StageDataManager.GetCurrentCheckpoint(GamePrefs.CurrentZone, GamePrefs.CurrentStage);
        if (checkpoint != null)
        {
            // A checkpoint with the damage booster turns the flag on before InitPlayerPropertie,
            // so the critical bonus is applied at this start.
            if (checkpoint.BoosterDamage)
            {
                GameManager.EnableBoosterDamage = true;
            }
        }
        InitPlayerPropertie();
        // ApplyPlayerPropertie rebuilds HP and mana at their maximums, and Load then overwrites
        // them with the checkpoint's saved values.
        ApplyPlayerPropertie();
        if (checkpoint != null)
        {
            Load(checkpoint);
        }

        SimpleSingleton<MainGameUI>.Instance.InitPlayerBars();
        SimpleSingleton<MainGameUI>.Instance.SetBoosterDamage(GameManager.EnableBoosterDamage);

        Messenger.AddListener<bool>(EventID.PauseGame, SetPaused);
    }

    private void InitGun()
    {
        SetGunLevel(GamePrefs.ShootingAttackLevel);
    }

    /// <summary>
    /// Builds a new gun controller whose ammo changes update the animator and broadcast the counts.
    /// For a level with no gun data, no controller is created and 0/0 ammo is broadcast.
    /// </summary>
    public void SetGunLevel(int gunLevel)
    {
        if (_config.GetGunData(gunLevel) != null)
        {
            _gunController = new GunController(_config.GetGunData(gunLevel), this);
            _gunController.AmmoChangeCallback = () =>
            {
                Animator.SetBool(TriggerHelper.HasGun, _gunController.RemainAmmo > 0);
                Messenger.Broadcast<int, int>(EventID.PlayerAmmoChanged, _gunController.RemainAmmo, _gunController.MaxAmmo);
            };
            Animator.Rebind();
            Messenger.Broadcast<int, int>(EventID.PlayerAmmoChanged, _gunController.RemainAmmo, _gunController.MaxAmmo);
            GetComponent<PlayerSkinComponent>().ApplyGunSkin(_config.GetGunData(gunLevel));
        }
        else
        {
            Messenger.Broadcast<int, int>(EventID.PlayerAmmoChanged, 0, 0);
        }

        Animator.SetBool(TriggerHelper.HasGun, false);
    }

    /// <summary>
    /// Removes both listeners added during setup and destroys the gun and the separately created
    /// air bullet object.
    /// </summary>
    protected override void OnDestroy()
    {
        Messenger.RemoveListener<bool>(EventID.PauseGame, SetPaused);
        Messenger.RemoveListener<Enemy>(EventID.EnemyDied, OnEnemyDied);

        if (_gunController != null)
        {
            _gunController.DestroyGun();
        }
        if (_airBullet != null)
        {
            Destroy(_airBullet.gameObject);
        }

        DestroyController();

        base.OnDestroy();
    }

    /// <summary>
    /// Any nonzero time makes the hero undamageable; only 0 restores damage. A positive time is
    /// counted down in OnFixedUpdate.
    /// </summary>
    public void SetImmortal(float time)
    {
        ExtraHPComponent hpCmp = (ExtraHPComponent)_hpCmp;
        hpCmp.Damageable = time == 0;
        _immortalTime = time;
    }

    public override void OnGameFinished(bool win)
    {
        if (win)
        {
            // -1 is never counted down, so a winning hero stays immortal.
            SetImmortal(-1);
        }
    }

    /// <summary>
    /// Stops a walking hero in place and disables input. Clearing both active buttons means nothing
    /// buffered runs afterwards.
    /// </summary>
    public void OnGameEnded()
    {
        if (Died)
        {
            return;
        }

        if (Walking)
        {
            StopMove();
            AnimationTrigger = TriggerHelper.Stand;
        }

        InputEnabled = false;
        _navigationButton = ControlButtonType.None;
        _actionButton = ControlButtonType.None;
    }

    public override bool CanDamagedBy(BulletType type)
    {
        return type.IsEnemyBullet();
    }

    public override bool CanDamagedBy(ObjectType type)
    {
        return type == ObjectType.Enemy;
    }

    /// <summary>
    /// Both overloads turn the range into a world-space box around the given transform and test it
    /// against this player's collider.
    /// </summary>
    public bool IsOverlap(Transform transform, DetectRange detectRange)
    {
        float left, bottom, right, top;
        detectRange.GetAABB(transform, out left, out bottom, out right, out top);
        return IsOverlap(left, bottom, right, top);
    }

    public bool IsOverlap(Transform transform, AttackRange attackRange)
    {
        float left, bottom, right, top;
        attackRange.GetAABB(transform, out left, out bottom, out right, out top);
        return IsOverlap(left, bottom, right, top);
    }

    /// <summary>
    /// When shown, the bullet is placed on the hero and flipped to match his facing.
    /// </summary>
    public void SetShowAirBullet(bool isShow)
    {
        _airBullet.SetShow(isShow);
        if (isShow)
        {
            _airBullet.transform.position = transform.position;
            _airBullet.transform.SetFlipX(Direction.IsLeft());
        }
    }

    public HDirection MoveDirection
    {
        get { return _moveHelper.HDirection; }
        set { _moveHelper.HDirection = value; }
    }

    public HDirection ControlDirection
    {
        get { return _navigationButton.Direction(); }
    }

    /// <summary>
    /// Returns true only when the navigation button flips the current facing. An unchanged facing
    /// or no direction button returns false.
    /// </summary>
    public bool UpdateDirection()
    {
        if (_navigationButton.IsLeft())
        {
            if (Direction.IsRight())
            {
                Direction = HDirection.Left;
                return true;
            }
        }
        else if (_navigationButton.IsRight())
        {
            if (Direction.IsLeft())
            {
                Direction = HDirection.Right;
                return true;
            }
        }
        return false;
    }

    private void Play()
    {
        InputEnabled = true;
    }

    /// <summary>
    /// Order: the flags are cleared, movement is applied, and the valid-area check may end the step
    /// early. The gun and the immortality countdown are ticked after that. For example, 1 s of
    /// immortality at 0.02 s steps ends after about 50 steps with SetImmortal(0).
    /// </summary>
    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        _flags = PlayerFlag.None;

        UpdateMove(Time.deltaTime);

        // Leaving the valid area kills the hero once (his HP runs out, as in a hole), with the
        // death direction opposite to the facing direction.
        if (!Died && !IsValidPosition())
        {
            StopMove();
            _hpCmp.Count = 0;
            OnDie(Direction.Reverse());
            return;
        }

        if (_gunController != null)
        {
            _gunController.Update();
        }

        // Update immortal time
        if (_immortalTime > 0)
        {
            _immortalTime -= Time.deltaTime;
            if (_immortalTime <= 0)
            {
                SetImmortal(0);
            }
        }
    }

    /// <summary>
    /// Collisions, which can fire the landing callbacks, are processed before the buffered input
    /// and the agent update, so the agent sees the state after landing.
    /// </summary>
    public override void OnLateFixedUpdate()
    {
        _collisionHelper.OnUpdate();
        UpdateController();

        _agent.OnUpdate();

        base.OnLateFixedUpdate();
    }

    /// <summary>
    /// Both helpers spawn the prefab next to the hero and mirror it when he faces left; only the
    /// public one returns the instance.
    /// </summary>
    private void PlayEffect(GameObject prefab, Vector3? offset = null)
    {
        prefab.CreateSibling(transform, offset, Direction.IsLeft());
    }

    public GameObject PlaySiblingEffect(GameObject prefab, Vector3? offset = null)
    {
        return prefab.CreateSibling(transform, offset, Direction.IsLeft());
    }

    /// <summary>
    /// HP, mana and ammo go through their setters first, so reductions pass through whatever shield
    /// and extra mana exist at that moment. Shield and extra mana are then rebuilt from the
    /// checkpoint only when its counts are zero or more.
    /// </summary>
    public void Load(CheckpointData checkpointData)
    {
        Hp = checkpointData.GetHP(TotalHp);
        Mana = checkpointData.GetMana(TotalMana);
        Ammo = checkpointData.GetAmmo(TotalAmmo);
        if (checkpointData.ShieldCount >= 0)
        {
            GameManager.EnableBoosterShield = true;
            _shieldCmp.Construct(checkpointData.ShieldCount);
        }
        if (checkpointData.ExtraManaCount >= 0)
        {
            GameManager.EnableBoosterMana = true;
            _extraManaCmp.Construct(checkpointData.ExtraManaCount);
        }
        if (checkpointData.BoosterDamage)
        {
            GameManager.EnableBoosterDamage = true;
        }
    }

    /// <summary>
    /// Turns on the boosters picked once the hero has started, as OnStart does for those already on.
    /// </summary>
    public void ApplyBoosters()
    {
        if (GameManager.EnableBoosterMana)
        {
            _extraManaCmp.Construct(SingletonScriptableObject<BoosterConfig>.Instance.ManaAmount);
        }
        if (GameManager.EnableBoosterShield)
        {
            _shieldCmp.Construct(SingletonScriptableObject<BoosterConfig>.Instance.ShieldAmount);
        }
        if (GameManager.EnableBoosterDamage)
        {
            ApplyBoosterDamage();
        }
        SimpleSingleton<MainGameUI>.Instance.SetBoosterDamage(GameManager.EnableBoosterDamage);
    }

    /// <summary>
    /// 0 while attached to a platform. Otherwise a line is cast 1000 units down from just below the
    /// collider. The distance to the first hit with a collidable top is returned, measured from the
    /// transform position. With no such hit it returns float.MaxValue, which passes the air-attack
    /// height check.
    /// </summary>
    private float Height
    {
        get
        {
            if (_platform != null)
            {
                return 0;
            }

            Bounds bounds = _collider.bounds;
            Vector2 start = new Vector2(bounds.center.x, bounds.min.y - 0.05f);
            Vector2 end = new Vector2(start.x, start.y - 1000);

            RaycastHit2D[] hits = Cache.RaycastHits;
            int count = Physics2D.LinecastNonAlloc(start, end, hits);
            for (int i = 0; i < count; i++)
            {
                Collider2D col = hits[i].collider;
                if (col != null)
                {
                    ICollidable collidable = col.GetComponent<ICollidable>();
                    if (collidable != null && collidable.IsCollidableTop())
                    {
                        return transform.position.y - col.Top();
                    }
                }
            }

            return float.MaxValue;
        }
    }

    /// <summary>
    /// The direction is ignored; stun and fall always go to their agents.
    /// </summary>
    protected override void OnStun(HDirection direction)
    {
        OnStun();
    }

    protected override void OnFall(HDirection direction)
    {
        OnFallDown();
    }

    protected override void OnDie(HDirection direction)
    {
        // Input is cut before the die agent is entered, so no button reaches it.
        InputEnabled = false;
        OnDie();
    }

    /// <summary>
    /// The current hit number picks the bullet prefab and damage, and the bullet spawns at the air
    /// bullet's position. Killing more than one enemy counts as a multiple kill. Unless stunned or
    /// falling down, the hero then bounces backward and starts the air-attack delay.
    /// </summary>
    public void OnAirAttackHitEnemy(Vector3 position)
    {
        int hit = _airAttackAgent.Hit;

        GameObject prefab = _config.GetAirAttackBulletPrefab(hit);
        int damage = GetAirAttackDamage(hit);
        bool isLast = _airAttackAgent.IsLast(hit);
        int killed = BulletManager.CreatePlayerBullet(prefab, this, _airBullet.transform.position, Direction, damage, null, false, false, isLast);
        if (killed > 0)
        {
            _airAttackAgent.PlayDamageEffect();

            MissionManager.OnPlayerAttack(killed > 1 ? SkillTarget.MultipleKill : SkillTarget.NormalKill);
        }

        SetShowAirBullet(false);

        if (!Stunning && !FallingDown)
        {
            _airAttackTime = 0;
            OnAirBackward();
        }
    }

    /// <summary>
    /// Blocks control and interrupts only walking; any other state finishes normally.
    /// </summary>
    public void ForceStand()
    {
        _isForceStand = true;
        if (Walking)
        {
            SetAgent(_standAgent);
        }
    }

    /// <summary>
    /// Clears force-stand and resyncs held buttons; unpausing reaches the same resync through
    /// SetPaused.
    /// </summary>
    public void Resume()
    {
        _isForceStand = false;
        OnResume();
    }

    private void OnResume()
    {
        UpdateControl();
    }

    private void SetPaused(bool paused)
    {
        if (!paused)
        {
            OnResume();
        }
    }

    /// <summary>
    /// Saved only on static platforms, with x clamped CollisionEps inside the platform edges. For
    /// example, on a platform whose left edge is 0, with an eps of 0.01, a hero at x -0.2 is saved
    /// at 0.01.
    /// </summary>
    private void SaveGroundInfo()
    {
        if (_platform != null && _platform.IsStatic())
        {
            _lastGroundPos = transform.position;
            _lastGroundDirection = Direction;
            float left = _platform.Left() + Configs.CollisionEps;
            if (_lastGroundPos.x < left)
            {
                _lastGroundPos.x = left;
            }
            else
            {
                float right = _platform.Right() - Configs.CollisionEps;
                if (_lastGroundPos.x > right)
                {
                    _lastGroundPos.x = right;
                }
            }
        }
    }

    /// <summary>
    /// hit is 1-based, so hit 1 reads index 0.
    /// </summary>
    public int GetGroundAttackDamage(int hit)
    {
        return _groundAttackDamages[hit - 1];
    }

    public int GetAirAttackDamage(int hit)
    {
        return _airAttackDamages[hit - 1];
    }

    public int NormalGunDamage { get { return _normalGunDamage; } }

    public int SpecialGunDamage { get { return _specialGunDamage; } }

    /// <summary>
    /// Gun damage is set only when a gun exists. Ground and air damage are built per hit from the
    /// current level's bullet data and PCInfo.Damage. Only the last hit of each combo gets the
    /// critical conversion; with three entries, that is index 2.
    /// </summary>
    private void InitPlayerDamage()
    {
        if (_gunController != null)
        {
            _normalGunDamage = PCInfo.GunDamage;
            _specialGunDamage = PCInfo.GunDamageInfo.GetFinal(_gunController.GunData.SpecialBullet.Damage);
        }
        PlayerBulletConfig playerBulletConfig = SingletonScriptableObject<PlayerBulletConfig>.Instance;
        int damage = PCInfo.Damage;
        BulletData[] datas = playerBulletConfig.GetGroundAttackData(GamePrefs.GroundAttackLevel);
        int length = datas.Length;
        _groundAttackDamages = new int[length];
        for (int i = 0; i < length; i++)
        {
            _groundAttackDamages[i] = datas[i].GetDamage(damage);
            if (i == length - 1)
            {
                _groundAttackDamages[i] = PCInfo.CriticalInfo.GetFinal(_groundAttackDamages[i]);
            }
        }
        datas = playerBulletConfig.GetAirAttackData(GamePrefs.AirAttackLevel);
        length = datas.Length;
        _airAttackDamages = new int[length];
        for (int i = 0; i < length; i++)
        {
            _airAttackDamages[i] = datas[i].GetDamage(damage);
            if (i == length - 1)
            {
                _airAttackDamages[i] = PCInfo.CriticalInfo.GetFinal(_airAttackDamages[i]);
            }
        }
    }

    private void ApplyBoosterDamage()
    {
        BonusData criticalData = SingletonScriptableObject<BoosterConfig>.Instance.DamageCritical;
        AddCriticalDamage(criticalData.Bonus, criticalData.BonusPercent);
    }

    /// <summary>
    /// Adds a flat bonus plus a percentage of PCInfo.Critical to the last hit of both combos. For
    /// example, bonus 5, percent 20 and Critical 30 add 5 + round(6) = 11. Each call adds on top of
    /// the current values.
    /// </summary>
    private void AddCriticalDamage(int criticlaBonus, int criticalBonusPercent)
    {
        _groundAttackDamages[_groundAttackDamages.Length - 1] += criticlaBonus;
        _groundAttackDamages[_groundAttackDamages.Length - 1] += Mathf.RoundToInt(criticalBonusPercent * 0.01f * PCInfo.Critical);
        _airAttackDamages[_airAttackDamages.Length - 1] += criticlaBonus;
        _airAttackDamages[_airAttackDamages.Length - 1] += Mathf.RoundToInt(criticalBonusPercent * 0.01f * PCInfo.Critical);
    }

    public override MoveHelper MoveHelper { get { return _moveHelper; } }

    public float JumpHeight { set { _moveHelper.JumpHeight = value; } }

    public float JumpSpeed { set { _moveHelper.JumpSpeed = value; } }

    /// <summary>
    /// Walking speed and default jump values come from the config and stay until a jump call
    /// replaces them.
    /// </summary>
    private void InitMove()
    {
        _jumpHeight = _config.JumpHeight;
        _speedX = _config.WalkSpeed;
        _speedY = _config.JumpSpeed;
    }

    public override void StopMove()
    {
        _moveHelper.Stop();
    }

    public void Walk()
    {
        _moveHelper.HMove(_speedX, Direction);
    }

    public override void HMoveBy(float delta, float speed, HDirection direction, Action callback)
    {
        _moveHelper.HMoveBy(delta, speed, direction, callback);
    }

    /// <summary>
    /// Faces the target and moves the absolute distance. For example, going from x 3 to endX 1
    /// gives deltaX -2, so the hero faces left and moves 2.
    /// </summary>
    public void HMoveTo(float endX, float speed, Action callback)
    {
        float deltaX = endX - transform.position.x;
        Direction = deltaX.ToHDirection();
        _moveHelper.HMoveBy(Mathf.Abs(deltaX), speed, Direction, callback);
    }

    public void DMoveDown(float angle, float speed, float acc, HDirection direction)
    {
        _moveHelper.DMoveDown(angle, speed, acc, direction);
    }

    public void DMoveUp(float angle, float speed, float acc, HDirection direction)
    {
        _moveHelper.DMoveUp(angle, speed, acc, direction);
    }

    /// <summary>
    /// A double jump passes MoveHelper an extra value: the jump height minus DoubleJumpTop.
    /// </summary>
    public void JumpUp()
    {
        if (IsDoubleJump)
        {
            _moveHelper.JumpUp(_jumpHeight, _speedX, _speedY, _jumpHeight - _config.DoubleJumpTop, ControlDirection);
        }
        else
        {
            _moveHelper.JumpUp(_jumpHeight, _speedX, _speedY, ControlDirection);
        }
    }

    public void JumpUp(float height, float speedX, float speedY, HDirection direction)
    {
        _moveHelper.JumpUp(height, speedX, speedY, direction);
    }

    public void JumpDown()
    {
        _moveHelper.JumpDown(_jumpHeight, _speedX, _speedY, ControlDirection);
    }

    public void JumpDown(float height, float speedX, float speedY, HDirection direction)
    {
        _moveHelper.JumpDown(height, speedX, speedY, direction);
    }

    /// <summary>
    /// Translates only when MoveHelper reports movement, after CollisionHelper has corrected both
    /// deltas against contacts.
    /// </summary>
    private void UpdateMove(float deltaTime)
    {
        if (_moveHelper.Update(deltaTime))
        {
            float deltaX = _moveHelper.DeltaX;
            float deltaY = _moveHelper.DeltaY;

            _collisionHelper.Fix(ref deltaX, ref deltaY);

            Translate(deltaX, deltaY);
        }
    }

    /// <summary>
    /// Applies the damage booster's critical bonus and sets gun capacity from PCInfo; it must run
    /// after InitPlayerDamage has built the arrays.
    /// </summary>
    private void InitPlayerPropertie()
    {
        if (GameManager.EnableBoosterDamage)
        {
            ApplyBoosterDamage();
        }
        if (_gunController != null)
        {
            _gunController.MaxAmmo = PCInfo.Ammo;
        }
    }

    /// <summary>
    /// HP is rebuilt from PCInfo. Mana is rebuilt only when the special skill level is unlocked for
    /// use.
    /// </summary>
    private void ApplyPlayerPropertie()
    {
        _hpCmp.Construct(PCInfo.HP);
        if (Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel))
        {
            _manaCmp.Construct(PCInfo.Mana);
        }
    }

    private void InitSkin()
    {
        _playerSkinCmp.ApplyHatSkin(GamePrefs.PlayerHatIndex);
        _playerSkinCmp.ApplyShirtSkin(GamePrefs.PlayerShirtIndex);
    }

    public PlayerState PrevState { get { return _prevAgent == null ? PlayerState.None : _prevAgent.State; } }

    public bool Standing { get { return _agent == _standAgent; } }

    public bool Walking { get { return _agent == _walkAgent; } }

    public bool Skilling { get { return _agent == _skillAgent; } }

    /// <summary>
    /// Counts the special skill as an attack as well as ground and air attacks.
    /// </summary>
    public bool Attacking { get { return _agent == _groundAttackAgent || _agent == _airAttackAgent || Skilling; } }

    public override bool Stunning { get { return _agent == _stunAgent; } }

    public bool FallingDown { get { return _agent == _fallDownAgent; } }

    public bool Falling { get { return _agent == _fallAgent; } }

    public void SetString(string s)
    {
    }

    /// <summary>
    /// Every agent gets this player before any can be entered. The EnemyDied listener added here is
    /// removed in OnDestroy.
    /// </summary>
    private void InitAgents()
    {
        _standAgent.Construct(this);
        _walkAgent.Construct(this);
        _jumpUpAgent.Construct(this);
        _jumpDownAgent.Construct(this);
        _fallAgent.Construct(this);
        _stunAgent.Construct(this);
        _groundAttackAgent.Construct(this);
        _groundShootingAgent.Construct(this);
        _airAttackAgent.Construct(this);
        _airBackwardAgent.Construct(this);
        _skillAgent.Construct(this);
        _fallDownAgent.Construct(this);
        _slipAgent.Construct(this);
        _dieAgent.Construct(this);
        _grabAgent.Construct(this);
        _throwAgent.Construct(this);
        _autoRunAgent.Construct(this);

        Messenger.AddListener<Enemy>(EventID.EnemyDied, OnEnemyDied);
    }

    /// <summary>
    /// The states from which a grounded shot can start.
    /// </summary>
    private bool CanShoot(PlayerAgent agent)
    {
        return agent == _standAgent || agent == _walkAgent || agent == _grabAgent || agent == _groundShootingAgent;
    }

    /// <summary>
    /// The shootable hint is broadcast only when ammo remains. Leaving the grab state for anything
    /// but a throw releases the enemy. A switch to stand calls the grabber's OnRelease, and other
    /// switches call Stop. Re-setting the active agent skips OnExit but still calls OnEnter again.
    /// </summary>
    private void SetAgent(PlayerAgent agent)
    {
        if (Ammo > 0)
        {
            if (CanShoot(agent))
            {
                Messenger.Broadcast(EventID.PlayerShootable, true);
            }
            else
            {
                Messenger.Broadcast(EventID.PlayerShootable, false);
            }
        }

        if (_agent == _grabAgent)
        {
            if (agent != _throwAgent)
            {
                ReleaseEnemy();

                if (agent == _standAgent)
                {
                    _grabber.OnRelease();
                }
                else
                {
                    _grabber.Stop();
                }
            }
            else
            {
                _grabber.Stop();
            }
        }

        if (_agent != agent)
        {
            _agent.OnExit();
            // Jumping straight from standing or walking records the take-off point as the last
            // safe ground.
            if (_agent == _standAgent || _agent == _walkAgent)
            {
                if (agent == _jumpUpAgent)
                {
                    SaveGroundInfo();
                }
            }
            _prevAgent = _agent;
            _agent = agent;
        }
        _agent.OnEnter();
    }

    /// <summary>
    /// Landing resets vertical speed and the air-attack combo, and gives back the double jump.
    /// </summary>
    public void OnGround()
    {
        DeltaY = 0;
        ResetAirAttack();
        DoubleJumpEnabled = true;
    }

    /// <summary>
    /// Grounded heroes stand, or auto-run while a MoveTo is pending; airborne heroes fall.
    /// </summary>
    public void OnStand()
    {
        if (IsGround)
        {
            OnGround();
            if (_isAutoRun)
            {
                SetAgent(_autoRunAgent);
            }
            else
            {
                SetAgent(_standAgent);
            }
        }
        else
        {
            OnFall();
        }
    }

    public void OnWalk()
    {
        SetAgent(_walkAgent);
    }

    public void OnJumpUp()
    {
        OnJumpUp(_config.JumpHeight, _config.JumpSpeed, false, true);
    }

    /// <summary>
    /// Stores the jump parameters read by JumpUp and the jump-up agent before entering it.
    /// </summary>
    public void OnJumpUp(float height, float speed, bool isDoubleJump = false, bool playJumpSound = true)
    {
        _jumpHeight = height;
        _speedY = speed;
        IsDoubleJump = isDoubleJump;
        PlayJumpSound = playJumpSound;
        SetAgent(_jumpUpAgent);
    }

    public void OnDoubleJump()
    {
        Manager.LogEvent(Analytics.EventUseDoubleJump, Analytics.ParameterSkillLevel, GamePrefs.DoubleJumpLevel.ToLevelString());

        // Cleared until the next OnGround, so only one double jump is possible per airtime.
        DoubleJumpEnabled = false;
        OnJumpUp(_config.JumpHeight, _config.JumpSpeed, true, true);
    }

    public void OnJumpDown()
    {
        IsDoubleJump = false;
        SetAgent(_jumpDownAgent);
    }

    public void OnFall()
    {
        SetAgent(_fallAgent);
    }

    public void OnStun()
    {
        ResetAirAttack();
        SetAgent(_stunAgent);
    }

    public void OnGroundAttack()
    {
        SetAgent(_groundAttackAgent);
    }

    public void OnGroundShootingAttack()
    {
        SetAgent(_groundShootingAgent);
    }

    public void OnAirAttack()
    {
        Manager.LogEvent(Analytics.EventUseAirAttack, Analytics.ParameterSkillLevel, GamePrefs.AirAttackLevel.ToLevelString());

        // Setting the timer to -1 stops UpdateController from firing another air attack until a
        // hit restarts it.
        _airAttackTime = -1;
        SetAgent(_airAttackAgent);
    }

    public void OnAirBackward()
    {
        SetAgent(_airBackwardAgent);
    }

    public void OnSpecialSkill()
    {
        Manager.LogEvent(Analytics.EventUseSpecialSkill, Analytics.ParameterSkillLevel, GamePrefs.SpecialSkillLevel.ToLevelString());

        SetAgent(_skillAgent);
    }

    public void OnFallDown()
    {
        SetAgent(_fallDownAgent);
    }

    /// <summary>
    /// The slip agent reads this collider through SlipCollider.
    /// </summary>
    public void OnSlip(Collider2D col)
    {
        _slipCollider = col;
        SetAgent(_slipAgent);
    }

    public void OnDie()
    {
        // The die agent is entered before the PlayerDied broadcast, so listeners see the hero
        // already dead.
        SetAgent(_dieAgent);

        Messenger.Broadcast(EventID.PlayerDied, this);
    }

    /// <summary>
    /// Refills HP and mana and places the hero on the last saved ground, facing the saved way,
    /// hidden. After the revive delay he reappears standing with input back on. The callback is
    /// then invoked directly, so it must not be null. He gets immortality and damages the area
    /// around him.
    /// </summary>
    public void OnRevive(Action callback)
    {
        _hpCmp.Count = _hpCmp.Total;
        _manaCmp.Count = _manaCmp.Total;
        _platform = null;
        AttachPlatform(_lastGroundPos.x, _lastGroundPos.y);
        Direction = _lastGroundDirection;
        SetShow(false);
        EffectManager.PlayEffect(_config.ReviveEffectPrefab, transform.position);
        SoundManager.PlaySound(SoundID.Revive);
        gameObject.DelayCall(Configs.PlayerReviveDelayTime, delegate()
        {
            SetShow(true);
            OnStand();
            InputEnabled = true;
            callback();
            SetImmortal(_config.ReviveImmortalTime);
            int min, max;
            SingletonScriptableObject<PlayerBulletConfig>.Instance.GetReviveBullet(out min, out max);
            PlayerStaticBullet.AreaDamage(this, _config.ReviveBulletPrefab, min, max, _config.SpecialSkillDamageEffect, true);
        }, false);
    }

    /// <summary>
    /// Moves the enemy flush against the hero's facing side with CollisionPadding. For example,
    /// facing right with the hero's right edge at 2, the enemy's left at 2.5 and padding 0.1, the
    /// enemy shifts by -0.4, so its left edge lands at 2.1.
    /// </summary>
    public void Grab(Enemy enemy)
    {
        Vector3 position = enemy.transform.position;
        Collider2D col = enemy.Collider;
        if (Direction.IsLeft())
        {
            position.x += _collider.Left() - col.Right() - Configs.CollisionPadding;
        }
        else
        {
            position.x += _collider.Right() - col.Left() + Configs.CollisionPadding;
        }
        enemy.transform.position = position;
        _grabbedEnemy = enemy;
        enemy.OnGrabbed(Direction.Reverse());

        SetAgent(_grabAgent);
    }

    /// <summary>
    /// The field is cleared before OnReleased runs, so a re-entrant call sees no held enemy.
    /// </summary>
    private void ReleaseEnemy()
    {
        if (_grabbedEnemy != null)
        {
            Enemy enemy = _grabbedEnemy;
            _grabbedEnemy = null;

            enemy.OnReleased();
        }
    }

    public void OnThrow(HDirection direction)
    {
        Manager.LogEvent(Analytics.EventUseHoldThrow, Analytics.ParameterSkillLevel, GamePrefs.HoldThrowLevel.ToLevelString());

        _throwDirection = direction;

        SetAgent(_throwAgent);
    }

    /// <summary>
    /// Needs a held enemy. The throw uses the hero's facing, and _throwData is refilled from the
    /// config and reused between throws.
    /// </summary>
    public void ThrowEnemy()
    {
        Enemy enemy = _grabbedEnemy;
        _grabbedEnemy = null;

        _config.GetThrowData(ref _throwData);
        enemy.OnThrowed(_throwData, Direction);

        MissionManager.OnPlayerAttack(SkillTarget.HoldThrow);
    }

    /// <summary>
    /// Sets up auto-running to endX. It starts now only when standing or walking; otherwise the
    /// pending flag makes a later OnStand choose auto-run. The finish callback clears the flag
    /// before OnStand, so the hero then stands.
    /// </summary>
    public void MoveTo(float endX, Action callback = null)
    {
        _isAutoRun = true;
        _autoRunAgent.Construct(endX, () =>
        {
            _isAutoRun = false;
            OnStand();
            callback.SafeInvoke();
        });
        if (Standing || Walking)
        {
            SetAgent(_autoRunAgent);
        }
    }

    /// <summary>
    /// Air attack needs the hero airborne, no running delay below AirAttackMinTime, and the agent's
    /// consent. He must also be at least AirAttackMinHeight above a collidable top. Height is
    /// MaxValue over empty space, so that check then passes.
    /// </summary>
    public bool CanAirAttack()
    {
        if (IsGround)
        {
            return false;
        }
        else if (_airAttackTime >= 0 && _airAttackTime < _config.AirAttackMinTime)
        {
            return false;
        }
        else if (!_airAttackAgent.CanAttack())
        {
            return false;
        }
        return Height >= _config.AirAttackMinHeight;
    }

    /// <summary>
    /// Both facing and movement direction follow the button; ControlButtonType.Direction decides
    /// the mapping.
    /// </summary>
    public void ExecNavigationButton(ControlButtonType type)
    {
        HDirection direction = type.Direction();
        Direction = direction;
        MoveDirection = direction;
    }

    /// <summary>
    /// Returns true when the button was consumed. A grounded attack with ammo from a shooting state
    /// is consumed even if the gun is not ready, and then nothing fires. Otherwise a ground attack
    /// needs the agent to allow it, and an air attack needs CanAirAttack. Jumps take the ground or
    /// a double jump while descending. The skill needs unlock, ground, agent consent and enough
    /// main mana, and the cost goes through the Mana setter, so extra mana pays first.
    /// </summary>
    public bool ExecActionButton(ControlButtonType type)
    {
        if (type.IsAttack())
        {
            if (IsGround && Ammo > 0 && CanShoot(_agent))
            {
                if (_gunController.ReadyToShoot)
                {
                    OnGroundShootingAttack();
                }
                return true;
            }
            else if (IsGround)
            {
                if (_agent.GroundAttackEnabled)
                {
                    OnGroundAttack();
                    return true;
                }
            }
            else if (CanAirAttack())
            {
                OnAirAttack();
                return true;
            }
        }
        else if (type.IsJump())
        {
            if (JumpEnabled)
            {
                if (IsGround)
                {
                    OnJumpUp();
                    return true;
                }
                else if (DoubleJumpable && MovingDown)
                {
                    OnDoubleJump();
                    return true;
                }
            }
        }
        else if (type.IsSkill())
        {
            if (Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel) && IsGround && _agent.SpecialSkillEnabled && _manaCmp.Count >= _config.SkillMana)
            {
                Mana -= _config.SkillMana;
                OnSpecialSkill();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts walking whenever a navigation button is active.
    /// </summary>
    public bool ExecNavigationButton()
    {
        if (!_navigationButton.IsNone())
        {
            OnWalk();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs the buffered action button and clears the buffer only when it was used.
    /// </summary>
    public bool ExecActionButton()
    {
        if (ExecActionButton(_actionButton))
        {
            ClearActionButton();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the held enemy's death matters; it drops the grab and returns to stand or fall.
    /// </summary>
    private void OnEnemyDied(Enemy enemy)
    {
        if (enemy == _grabbedEnemy)
        {
            _grabbedEnemy = null;
            _grabber.Stop();
            OnStand();
        }
    }

    /// <summary>
    /// Unlock checks read the saved levels. Double jump attack needs level 2 or more; the others
    /// need any level above 0.
    /// </summary>
    public static bool DoubleJumpAttackAvailable { get { return GamePrefs.DoubleJumpLevel > 1; } }

    public static bool HoldThrowAvailable { get { return GamePrefs.HoldThrowLevel > 0; } }

    public static bool SpecialSkillAvailable { get { return GamePrefs.SpecialSkillLevel > 0; } }

    public static bool ShootingAvailable { get { return GamePrefs.ShootingAttackLevel > 0; } }
}
