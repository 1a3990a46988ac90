/*
 * Holds the player's tuning values as a singleton ScriptableObject: movement, air attacks, skills,
 * stun and fall, grabbing, throwing, and the prefabs for bullets and effects. Most values are
 * inspector fields read back through read-only properties. Attack data, mana cost and throw slide
 * distance are forwarded to the attack data config, and throw damage comes from the
 * PlayerBulletConfig singleton. Several vertical speeds are derived on each read from a distance,
 * height and horizontal speed. Level-dependent data and effect prefabs are filled in by
 * OnPlayerLevelChanged, so Init should subscribe it to level changes and UpdateConfig should run
 * once to load the current level.
 */
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// Config cho Player
/// </summary>
public class PlayerConfig : SingletonScriptableObject<PlayerConfig>
{
    #region Fields
    /// <summary>
    /// Source for gun data, attack hit data, special skill mana cost and throw slide distance; the
    /// Attack, GunData, SkillMana and GetFallSlideDistance members all forward to it.
    /// </summary>
    [SerializeField] AttackDataConfig _attackConfig;
    [SerializeField] PlayerSkinConfig _skinConfig;
    [SerializeField] AttackRange _attackSkillRange;
    /// <summary>
    /// Exposed as GrabOffset; PlayerGrabber uses it as the gap between the player's collider edge
    /// and the start of the grab search area.
    /// </summary>
    [InspectorName("Offset"), SerializeField] float _grabOffset;

    /// <summary>
    /// Hitbox prefab for air attacks, exposed as PlayerAirBulletPrefab; the two air attack prefabs
    /// below are returned by GetAirAttackBulletPrefab for hits 1 and 2.
    /// </summary>
    [SerializeField, InspectorName("Air Detect")] GameObject _playerAirBulletPrefab;
    [SerializeField, InspectorName("Air Attack 1")] GameObject _airBulletPrefab;
    [InspectorName("Air Attack 2"), SerializeField] GameObject _airBulletPrefab2;
    [SerializeField, InspectorName("Double Jump")] GameObject _doubleJumpBulletPrefab;
    /// <summary>
    /// SkillBulletPrefab returns this one only when the special skill is at max level, otherwise
    /// the small variant below.
    /// </summary>
    [SerializeField, InspectorName("Skill")] GameObject _skillBulletPrefab;
    [SerializeField, InspectorName("Skill Small")] GameObject _skillBulletPrefabSmall;
    [SerializeField, InspectorName("Revive")] GameObject _reviveBullet;

    [Header("Effect Prefabs")]
    [InspectorName("Attack Hit"), SerializeField] GameObject _attackDamagePrefab;
    [SerializeField, InspectorName("Special Skill Fire Bullet")] GameObject _fireBulletEffectPrefab;
    [InspectorName("Revive"), SerializeField] GameObject _reviveEffectPrefab;

    /// <summary>
    /// Effect config last applied by OnPlayerLevelChanged, kept so the effect properties are not
    /// reassigned when a new level uses the same config.
    /// </summary>
    PlayerEffectConfig _effectConfig;
    #endregion

    #region Movement
    [Header("Movement")]
    [SerializeField] float _walkSpeed = 5;
    [SerializeField] float _jumpSpeed = 10;
    /// <summary>
    /// Three tiles plus a small margin; such initializers only set defaults for new assets, since
    /// serialized inspector values replace them.
    /// </summary>
    [SerializeField] float _jumpHeight = Configs.TileHeight * 3 + 0.1f;
    /// <summary>
    /// One tile minus a small margin.
    /// </summary>
    [SerializeField] float _doubleJumpTop = Configs.TileHeight - 0.1f;
    [SerializeField] float _jumpMinTime = 0.1f;
    [SerializeField] float _stickPlatformMaxTime = 0.1f;
    #endregion

    #region Attack
    /// <summary>
    /// Level handling is left to the attack data config; the level is forwarded unchanged.
    /// </summary>
    public GunData GetGunData(int level) { return _attackConfig.GetGunData(level); }

    public AttackData[] GetAttackDatas(int level) { return _attackConfig.GetAttackDatas(level); }

    /// <summary>
    /// Each AttackN property calls the matching HitN on the attack config on every read, so nothing
    /// is cached here.
    /// </summary>
    public AttackData Attack1 { get { return _attackConfig.Hit1(); } }
    public AttackData Attack2 { get { return _attackConfig.Hit2(); } }
    public AttackData Attack3 { get { return _attackConfig.Hit3(); } }
    public AttackData Attack4 { get { return _attackConfig.Hit4(); } }
    public AttackData Attack5 { get { return _attackConfig.Hit5(); } }    
    #endregion

    #region Air Attack
    [Header("Air Attack")]
    [SerializeField, InspectorName("Angle")] float _airAttackAngle = 45;
    [SerializeField, InspectorName("Speed")] float _airAttackSpeed = 5;
    [SerializeField, InspectorName("Acc")] float _airAttackAcc = 0.1f;
    [SerializeField, InspectorName("Min Height")] float _airAttackMinHeight = 1;
    
    public float AirAttackAngle { get { return _airAttackAngle; } }
    public float AirAttackSpeed { get { return _airAttackSpeed; } }
    public float AirAttackAcc { get { return _airAttackAcc; } }
    public float AirAttackMinHeight { get { return _airAttackMinHeight; } }    
    #endregion

    #region Air Backward
    [Header("Air Backward")]
    [SerializeField, InspectorName("Angle")] float _airBackwardAngle = 45f;
    [SerializeField, InspectorName("Speed")] float _airBackwardSpeed = 5f;
    [SerializeField, InspectorName("Acc")] float _airBackwardAcc = 0.1f;

    public float AirBackwardAngle { get { return _airBackwardAngle; } }
    public float AirBackwardSpeed { get { return _airBackwardSpeed; } }
    public float AirBackwardAcc { get { return _airBackwardAcc; } }
    public float AirBackwardTime { get { return _airAttackMinTime; } }
    #endregion

    #region Double Jump
    [Header("Double Jump")]    
    [SerializeField, InspectorName("Time")] float _doubleJumpBulletTime = 0.1f;
    [SerializeField, InspectorName("Duration")] float _doubleJumpBulletDuration = 0.5f;

    public float DoubleJumpBulletTime { get { return _doubleJumpBulletTime; } }
    public float DoubleJumpBulletDuration { get { return _doubleJumpBulletDuration; } }
    #endregion Double Jump

    #region Skill
    [Header("Skill")]
    [SerializeField, InspectorName("Bullet Time")] float _skillBulletTime = 0.5f;
    [SerializeField, InspectorName("Duration")] float _skillTime = 1;
    [SerializeField, InspectorName("Game Speed")] float _skillGameSpeed = 0.5f;

    /// <summary>
    /// Mana cost is always requested for level 0, whatever the skill's current level.
    /// </summary>
    public int SkillMana { get { return _attackConfig.GetManaUseSpecialSkill(0); } }
    public float SkillBulletTime { get { return _skillBulletTime; } }
    public float SkillTime { get { return _skillTime; } }
    public float SkillGameSpeed { get { return _skillGameSpeed; } }    
    #endregion Skill

    #region Stun
    [Header("Stun")]
    [SerializeField, InspectorName("Distance")] float _stunDistance = 1;
    [SerializeField, InspectorName("Speed")] float _stunSpeed = 5;
    [SerializeField, InspectorName("Duration")] float _stunDuration = 0.2f;
    #endregion Stun

    #region Down
    [Header("Fall")]
    [SerializeField, InspectorName("Distance")] float _fallDistance = 1.5f;
    [SerializeField, InspectorName("Height")] float _fallHeight = 1;
    [SerializeField, InspectorName("Speed X")] float _fallSpeedX = 3;

    [Header("Down")]
    [SerializeField, InspectorName("Slide")] float _downSlide = 2;
    [SerializeField, InspectorName("Distance")] float _downDistance = 4;
    [SerializeField, InspectorName("Height")] float _downHeight = 1;
    [SerializeField, InspectorName("Speed X")] float _downSpeedX = 4;
    [SerializeField, InspectorName("Time")] float _downTime = 1.0f;

    [Header("Stand Up")]
    [SerializeField, InspectorName("Time")] float _standUpTime = 1.0f;
    [SerializeField, InspectorName("Ready Time")] float _standUpReadyTime = 0.5f;
    
    public AttackRange AttackSkillRange { get { return _attackSkillRange; } }
    public float FallHeight { get { return _fallHeight; } }
    public float FallSpeedX { get { return _fallSpeedX; } }
    /// <summary>
    /// Computed on each read by Utils2.GetParabolaSpeedY from fall distance, height and horizontal
    /// speed, so changing any of the three in the inspector changes the vertical speed too;
    /// DownSpeedY and HoleJumpSpeedY are derived the same way from their own three fields.
    /// </summary>
    public float FallSpeedY { get { return Utils2.GetParabolaSpeedY(_fallDistance, _fallHeight, _fallSpeedX); } }
    public float DownSlide { get { return _downSlide; } }
    public float DownHeight { get { return _downHeight; } }
    public float DownSpeedX { get { return _downSpeedX; } }
    public float DownSpeedY { get { return Utils2.GetParabolaSpeedY(_downDistance, _downHeight, _downSpeedX); } }
    public float DownTime { get { return _downTime; } }
    public float StandUpTime { get { return _standUpTime; } }
    public float StandUpReadyTime { get { return _standUpReadyTime; } }
    #endregion Down

    #region Slip
    [Header("Slip")]
    [SerializeField, InspectorName("Angle")] float _slipAngle = 10;
    [SerializeField, InspectorName("Speed")] float _slipSpeed = 5;
    [SerializeField, InspectorName("Acc")] float _slipAcc = 0.1f;

    public float SlipAngle { get { return _slipAngle; } }
    public float SlipSpeed { get { return _slipSpeed; } }
    public float SlipAcc { get { return _slipAcc; } }
    #endregion Slip

    #region Hole
    [Header("Hole")]
    [SerializeField, InspectorName("Jump Width")] float _holeJumpWidth = 5.0f;
    [SerializeField, InspectorName("Jump Height")] float _holeJumpHeight = 5.0f;
    [SerializeField, InspectorName("Jump Speed X")] float _holeJumpSpeedX = 5.0f;
    
    public float HoleJumpHeight { get { return _holeJumpHeight; } }    
    public float HoleJumpSpeedX { get { return _holeJumpSpeedX; } }
    public float HoleJumpSpeedY { get { return Utils2.GetParabolaSpeedY(_holeJumpWidth, _holeJumpHeight, _holeJumpSpeedX); } }
    #endregion Hole

    #region Hold
    [Header("Hold")]
    [SerializeField, InspectorName("Y")] float _grabY = 0.9f;
    [SerializeField, InspectorName("Height")] float _grabHeight = 0.45f;
    [SerializeField, InspectorName("Distance")] float _grabDistance = 1;
    [SerializeField, InspectorName("Time"), Tooltip("Min time to grab")] float _grabTime = 0.5f;
    [SerializeField, InspectorName("Repeat Time"), Tooltip("Max time to re-grab")] float _grabRepeatTime = 0.5f;
    [SerializeField, InspectorName("Release Time")] float _grabReleaseTime = 0.5f;

    public float GrabY { get { return _grabY; } }
    public float GrabHeight { get { return _grabHeight; } }
    public float GrabDistance { get { return _grabDistance; } }
    public float GrabOffset { get { return _grabOffset; } }
    public float GrabTime { get { return _grabTime; } }
    public float GrabRepeatTime { get { return _grabRepeatTime; } }
    public float GrabReleaseTime { get { return _grabReleaseTime; } }
    #endregion Hold

    #region Throw
    [Header("Throw")]
    [SerializeField, InspectorName("Height")] float _throwHeight = 1;    
    /// <summary>
    /// Default throw arc built from three values; GetThrowData copies it into ThrowData.Parabola.
    /// </summary>
    [SerializeField] Parabola2 _throwParabola = new Parabola2(3.27f, 0.7f, 7);
    [SerializeField, InspectorName("Bullet Time")] float _throwBulletTime = 0.1f;       //60 * 0.1fps = 6fps    
    [SerializeField, InspectorName("Ready Time")] float _throwReadyTime = 0.5f;         //60 * 0.5fps = 30fps    
    [SerializeField, InspectorName("Time")] float _throwTime = 1f;                      //60 * 1fps

    public float ThrowHeight { get { return _throwHeight; } }
    /// <summary>
    /// Fills a caller-owned ThrowData in place: the parabola from this config, the fall slide
    /// distance for level -1 from the attack config, and the four damage and force values from
    /// PlayerBulletConfig.GetHoldThrowDamage.
    /// </summary>
    public void GetThrowData(ref ThrowData data)
    {
        data.Parabola = _throwParabola;
        data.FallSlideDistance = _attackConfig.GetThrowFallSlideDistance(-1);

        int damage, force, bulletDamage, bulletForce;
        SingletonScriptableObject<PlayerBulletConfig>.Instance.GetHoldThrowDamage(out damage, out force, out bulletDamage, out bulletForce);
        data.Damage = damage;
        data.Force = force;
        data.BulletDamage = bulletDamage;
        data.BulletForce = bulletForce;
    }

    /// <summary>
    /// Unlike GetThrowData, this passes the caller's hold-throw level through instead of -1.
    /// </summary>
    public float GetFallSlideDistance(int holdThrowLevel)
    {
        return _attackConfig.GetThrowFallSlideDistance(holdThrowLevel);
    }
    
    public float ThrowBulletTime { get { return _throwBulletTime; } }
    public float ThrowReadyTime { get { return _throwReadyTime; } }
    public float ThrowTime { get { return _throwTime; } }
    #endregion Throw

    #region Bullets
    [Header("Bullet Prefabs")]
    [Element("Hit"), SerializeField]
    GameObject[] _groundBulletPrefabs = new GameObject[Configs.GroundAttackMaxLevel];

    public GameObject[] GroundBullets { get { return _groundBulletPrefabs; } }

    public GameObject PlayerAirBulletPrefab { get { return _playerAirBulletPrefab; } }
    /// <summary>
    /// Only hit numbers 1 and 2 have a prefab; any other value, including 0, returns null, so
    /// callers must check the result.
    /// </summary>
    public GameObject GetAirAttackBulletPrefab(int hit)
    {
        if (hit == 1)
            return _airBulletPrefab;
        else if (hit == 2)
            return _airBulletPrefab2;
        return null;
    }
    public GameObject DoubleJumpBulletPrefab { get { return _doubleJumpBulletPrefab; } }
    public GameObject SkillBulletPrefab
    {
        get
        {
            if (SkillType.SpecialSkill.IsMaxLevel())
                return _skillBulletPrefab;
            else
                return _skillBulletPrefabSmall;
        }
    }
    public GameObject ReviveBulletPrefab { get { return _reviveBullet; } }
    #endregion Bullets

    #region Effects
    public GameObject AttackDamagePrefab { get { return _attackDamagePrefab; } }    
    public GameObject ReviveEffectPrefab { get { return _reviveEffectPrefab; } }    
    #endregion Effects

    #region Others
    [Header("Others")]
    [SerializeField] float _actionButtonCacheTime = 0.5f;
    [SerializeField] float _airAttackMinTime = 0.5f;
    [SerializeField] float _reviveImmortalTime = 1;

    public float StunDistance { get { return _stunDistance; } }
    public float StunSpeed { get { return _stunSpeed; } }
    public float StunDuration { get { return _stunDuration; } }
    public float ActionButtonCacheTime { get { return _actionButtonCacheTime; } }
    public float AirAttackMinTime { get { return _airAttackMinTime; } }
    public float ReviveImmortalTime { get { return _reviveImmortalTime; } }
    #endregion
    
    #region Level Data
    public PlayerSkinConfig SkinConfig { get { return _skinConfig; } }
    public float WalkSpeed { get { return _walkSpeed; } }
    public float JumpSpeed { get { return _jumpSpeed; } }
    /// <summary>
    /// Reads _jumpSpeed, so jump and fall speed are tuned by the same field.
    /// </summary>
    public float FallSpeed { get { return _jumpSpeed; } }
    public float JumpHeight { get { return _jumpHeight; } }
    public float DoubleJumpTop { get { return _doubleJumpTop; } }
    public float JumpMinTime { get { return _jumpMinTime; } }
    public float StickPlatformMaxTime { get { return _stickPlatformMaxTime; } }

    /// <summary>
    /// These level-dependent properties stay null until OnPlayerLevelChanged runs, either through
    /// UpdateConfig or a level change message.
    /// </summary>
    public PlayerLevelData LevelData { get; private set; }
    public GameObject[] GroundAttackEffects { get; private set; }
    public GameObject AirAttackEffect { get; private set; }
    public GameObject DoubleJumpAttackEffect { get; private set; }
    public GameObject[] ThrowAttackEffects { get; private set; }
    public GameObject[] SpecialSkillAttackEffects { get; private set; }

    public GameObject AttackDamageEffect { get; private set; }
    public GameObject GroundAttackLastDamageEffect { get; private set; }
    public GameObject[] AirAttackDamageEffects { get; private set; }
    public GameObject[] AirAttackLastDamageEffects { get; private set; }
    public GameObject SpecialSkillDamageEffect { get; private set; }

    public GameObject FireBulletEffectPrefab { get; private set; }   

    #endregion

    #region Public methods
    /// <summary>
    /// Only subscribes to later level changes; UpdateConfig is still needed to load the current
    /// level.
    /// </summary>
    public void Init()
    {
        Messenger.AddListener<int>(EventID.PlayerLevelChanged, OnPlayerLevelChanged, true);
    }

    /// <summary>
    /// Applies the level stored in GamePrefs right away, through the same path as a level change
    /// message.
    /// </summary>
    public void UpdateConfig()
    {
        OnPlayerLevelChanged(GamePrefs.PlayerLevel);
    }

    private void OnPlayerLevelChanged(int level)
    {
        // Level data is replaced on every call, even when the effect config below is unchanged.
        LevelData = SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(level);

        var e = SingletonScriptableObject<PlayerLevelConfig>.Instance.GetEffectConfig(level);
        // Example: moving to another level that returns the same effect config skips this block
        // and keeps the current effect prefabs.
        if (e != _effectConfig)
        {
            _effectConfig = e;

            GroundAttackEffects = e.GroundAttacks;
            AirAttackEffect = e.AirAttack;
            DoubleJumpAttackEffect = e.DoubleJumpAttack;
            ThrowAttackEffects = e.ThrowAttacks;
            SpecialSkillAttackEffects = e.SpecialSkillAttacks;

            AttackDamageEffect = e.AttackDamage;
            GroundAttackLastDamageEffect = e.GroundAttackLastDamage;
            AirAttackDamageEffects = e.AirAttackDamages;
            AirAttackLastDamageEffects = e.AirAttackLastDamages;
            SpecialSkillDamageEffect = e.SpecialSkillDamage;

            FireBulletEffectPrefab = e.FireBulletEffectPrefab;
        }
    }    
    #endregion
}
