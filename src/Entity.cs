using System;
using UnityEngine;

/// <summary>
/// Base of the characters (the hero and the enemies). It has no physics body: it moves by per-step
/// deltas through Translate, stands on a platform collider (IsGround), takes hits through OnDamaged
/// and reacts with stun, fall or death. Unity's Start runs OnStart and then registers it with
/// EntityManager, which ticks OnFixedUpdate/OnLateFixedUpdate, so subclasses override OnStart and
/// declare no Start of their own.
/// </summary>
public abstract class Entity : ObjectBehaviour, IDamageable
{
    private static readonly float DamagedEffectTime = 0.1f;
    /// <summary>
    /// How deep the feet sink into the platform stood on, so its trigger keeps touching them
    /// whatever the rounding.
    /// </summary>
    private static readonly float GroundSkin = 0.001f;

    protected HPComponent _hpCmp;
    protected Collider2D _platform;
    protected ShadowComponent2 _shadow;

    private TransformComponent _transformCmp = new TransformComponent();
    private AnimationComponent _animationCmp = new AnimationComponent();
    private ColorComponent _colorCmp = new ColorComponent();
    private Renderer _renderer;
    private Transform _parent;
    private Vector3 _lastPosition;
    private int _weight;
    private float _damagedTime;

    #region Properties
    public virtual bool IsPlayer { get { return false; } }

    /// <summary>
    /// Whether a hit stronger than Weight knocks it down instead of stunning it.
    /// </summary>
    public virtual bool Fallable { get { return true; } }

    public virtual bool Damageable { get { return !Died; } }

    public virtual bool Stunning { get { return false; } }

    protected virtual bool HasShadow { get { return false; } }

    public abstract MoveHelper MoveHelper { get; }

    public virtual int Hp
    {
        get { return _hpCmp.Count; }
        set { _hpCmp.Count = value; }
    }

    public int TotalHp { get { return _hpCmp.Total; } }

    public int LostHp { get { return _hpCmp.Total - _hpCmp.Count; } }

    public bool Died { get { return _hpCmp.IsEmpty; } }

    /// <summary>
    /// Hits with a force above the weight knock it down.
    /// </summary>
    public int Weight { set { _weight = value; } }

    /// <summary>
    /// The translation of the current fixed step.
    /// </summary>
    public float DeltaX { get; set; }

    public float DeltaY { get; set; }

    public bool MovingDown { get { return DeltaY < 0; } }

    public bool IsGround { get { return _platform != null; } }

    /// <summary>
    /// The platform collider it stands on, or null in the air.
    /// </summary>
    public Collider2D Ground { get { return _platform; } }

    public HDirection Direction
    {
        get { return _transformCmp.Direction; }
        set { _transformCmp.Direction = value; }
    }

    public override Vector3 LastPosition { get { return _lastPosition; } }

    public Vector3 CenterPosition { get { return _collider.bounds.center; } }

    public Animator Animator { get { return _animationCmp.Animator; } }

    public int AnimationTrigger { set { _animationCmp.Trigger = value; } }

    public int SortingOrder { get { return _renderer.sortingOrder; } }
    #endregion

    #region Unity methods
    protected override void Awake()
    {
        base.Awake();

        _parent = transform.parent;
        _transformCmp.Construct(transform);
        _animationCmp.Construct(GetComponentInChildren<Animator>());
        _colorCmp.Construct(transform);
        _renderer = GetComponentInChildren<Renderer>();
        _hpCmp = BuildHPComponent();
    }

    private void Start()
    {
        _lastPosition = transform.position;
        OnStart();
        EntityManager.Add(this);
    }

    protected override void OnDestroy()
    {
        EntityManager.Remove(this);

        base.OnDestroy();
    }
    #endregion

    #region Life cycle
    protected virtual HPComponent BuildHPComponent()
    {
        return new HPComponent();
    }

    protected virtual void OnStart()
    {
        if (HasShadow)
        {
            _shadow = new ShadowComponent2(transform);
            _shadow.InitShadow();
        }
    }

    /// <summary>
    /// Starts a step: remembers the position and clears the step's deltas.
    /// </summary>
    public virtual void OnFixedUpdate()
    {
        _lastPosition = transform.position;
        DeltaX = 0;
        DeltaY = 0;

        if (_damagedTime > 0)
        {
            _damagedTime -= Time.deltaTime;
            if (_damagedTime <= 0)
            {
                _colorCmp.Color = Color.white;
            }
        }
    }

    /// <summary>
    /// Ends a step, after the triggers: applies the animation trigger and places the shadow.
    /// </summary>
    public virtual void OnLateFixedUpdate()
    {
        _animationCmp.Update();

        if (_shadow != null)
        {
            _shadow.LateUpdate();
        }
    }

    public virtual void OnGameFinished(bool win)
    {
    }

    public virtual void OnPlayerRevived()
    {
    }
    #endregion

    #region Damage
    public virtual bool CanDamagedBy(BulletType type)
    {
        return false;
    }

    public virtual bool CanDamagedBy(ObjectType type)
    {
        return false;
    }

    public bool OnDamaged(Entity sender, int damage, int force, HDirection direction)
    {
        DamageData data = DamageData.Create(sender, damage, force, direction);
        bool damaged = OnDamaged(data);
        data.ReturnToPool();
        return damaged;
    }

    /// <summary>
    /// The hit turns it to face where it came from; then it dies, is knocked down (force above the
    /// weight) or stunned (any force). Force damage hits even when not Damageable. Returns whether
    /// the hit was taken.
    /// </summary>
    public virtual bool OnDamaged(DamageData data)
    {
        if (Died || (!Damageable && !data.IsForceDamage))
        {
            return false;
        }

        HDirection direction = data.HDirection;
        if (!direction.IsNone())
        {
            Direction = direction.Reverse();
        }

        Hp -= data.Damage;
        PlayDamagedEffect();

        if (Died)
        {
            OnDie(direction);
        }
        else if (data.Force > _weight && Fallable)
        {
            OnFall(direction);
        }
        else if (data.Force > 0)
        {
            OnStun(direction);
        }
        return true;
    }

    /// <summary>
    /// direction is the way the hit pushes it.
    /// </summary>
    protected virtual void OnStun(HDirection direction)
    {
        AnimationTrigger = TriggerHelper.Stun;
    }

    protected virtual void OnFall(HDirection direction)
    {
        AnimationTrigger = TriggerHelper.Fall;
    }

    protected virtual void OnDie(HDirection direction = HDirection.None)
    {
        StopMove();
        AnimationTrigger = TriggerHelper.Die;
    }

    /// <summary>
    /// Tints it red for a moment.
    /// </summary>
    public void PlayDamagedEffect()
    {
        _colorCmp.Color = Color.red;
        _damagedTime = DamagedEffectTime;
    }
    #endregion

    #region Movement
    public abstract void StopMove();

    public abstract void HMoveBy(float delta, float speed, HDirection direction, Action callback);

    public void Translate(float deltaX, float deltaY)
    {
        _transformCmp.Translate(deltaX, deltaY);
        DeltaX = deltaX;
        DeltaY = deltaY;
    }

    /// <summary>
    /// Stands on the platform: the collider's bottom goes to its top (GroundSkin into it), and a
    /// moving platform carries it as a child.
    /// </summary>
    public void AttachPlatform(Collider2D platform)
    {
        _platform = platform;
        transform.TranslateY(platform.Top() - GroundSkin - _collider.Bottom());
        SetParent(platform.IsStatic() ? _parent : platform.transform);
    }

    /// <summary>
    /// Moves to the point and stands on the first platform below it, if any within reach.
    /// </summary>
    public void AttachPlatform(float x, float y)
    {
        transform.SetPositionXY(x, y);
        Collider2D platform = MainGame.GetBelowPlatform(x, y + Configs.CollisionEps);
        if (platform != null)
        {
            AttachPlatform(platform);
        }
    }

    public void DetachPlatform()
    {
        _platform = null;
        SetParent(_parent);
    }

    private void SetParent(Transform parent)
    {
        if (transform.parent != parent)
        {
            transform.SetParent(parent, true);
        }
    }

    /// <summary>
    /// False once it has fallen below the camera, out of the map.
    /// </summary>
    public bool IsValidPosition()
    {
        return _collider.Top() >= CameraManager.CameraBottom;
    }
    #endregion

    #region Others
    public void SetAnimationTrigger(int trigger)
    {
        _animationCmp.Trigger = trigger;
    }

    /// <summary>
    /// Shows or hides every renderer and the shadow; it keeps acting while hidden.
    /// </summary>
    public void SetShow(bool show)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = show;
        }
        if (_shadow != null)
        {
            _shadow.SetShow(show);
        }
    }

    public bool IsOverlap(Collider2D col)
    {
        Bounds bounds = col.bounds;
        return IsOverlap(bounds.min.x, bounds.min.y, bounds.max.x, bounds.max.y);
    }

    public bool IsOverlap(float left, float bottom, float right, float top)
    {
        Bounds bounds = _collider.bounds;
        return bounds.min.x <= right && bounds.max.x >= left && bounds.min.y <= top && bounds.max.y >= bottom;
    }
    #endregion
}
