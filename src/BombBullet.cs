/*
 * Thrown bomb that moves by its own movement object each frame, lights its fuse when it lands, and
 * explodes when the fuse runs out or, for an enemy bomb, on touching the player. Init places it
 * beside its owner and a Throw overload sets its starting velocity. Update then steps the
 * movement, lets the collision handler correct velocity, moves the transform and spins the sprite
 * while airborne. Detonation hurts the main player inside the radius and destroys the bomb.
 */
using UnityEngine;

public class BombBullet : BaseEnemyBullet
{
    private Transform _renderTransform;

    [SerializeField]
    private int _damage;
    [SerializeField]
    private int _force;
    [SerializeField]
    private bool _isPlayer;
    [SerializeField]
    private GameObject _collideFX;
    [SerializeField]
    private GameObject _explosionFX;

    [SerializeField]
    private float _radius = 3;
    [SerializeField]
    private float _denoteTime = 3;
    [SerializeField]
    private float _heightOffset = 3;
    [SerializeField]
    private float _groundDrag = 1;
    [SerializeField]
    private float _bounceMagnitude = 0.2f;
    [SerializeField]
    private Vector3 _throwConstantForce = new Vector3(100, 100, 0);
    [SerializeField]
    private float offsetX;
    [SerializeField]
    private float offsetY;

    private static readonly float RotateSpeed = 300;

    /// <summary>
    /// Writes the countdown directly, so setting it after the fuse is lit changes the remaining
    /// time.
    /// </summary>
    public float FuseTime
    {
        set { _denoteTime = value; }
    }

    private PhysicsMovement2 _physicsMovement;
    private CollisionHandler2 _collisionHandler;
    private bool _isFuseLit;

    private Entity _owner;
    private HDirection _direction;

    private void Awake()
    {
        _physicsMovement = new PhysicsMovement2();
        _collisionHandler = new CollisionHandler2(GetComponent<Collider2D>());
        _renderTransform = transform.GetChild(0);
        // The movement object is registered as the handler's listener before any trigger event can
        // reach the handler.
        _collisionHandler.CollisionListener = _physicsMovement;
        _physicsMovement.BounceMagnitude = _bounceMagnitude;
        _physicsMovement.GroundDrag = _groundDrag;
    }

    public void Init(Entity owner, HDirection direction = HDirection.None)
    {
        _owner = owner;
        _direction = direction;
        // Right shifts by (offsetX, offsetY) and Left mirrors only the x part; None leaves the
        // position unchanged.
        if (direction == HDirection.Right)
        {
            transform.position += new Vector3(offsetX, offsetY, 0);
        }
        else if(direction == HDirection.Left)
        {
            transform.position += new Vector3(-offsetX, offsetY, 0);
        }
    }

    public void Throw(Vector3 target)
    {
        Vector2 vel = GetInitVel(transform.position, target);
        _physicsMovement.VelX = vel.x;
        _physicsMovement.VelY = vel.y;
    }
    
    public void Throw()
    {
        _physicsMovement.VelX = _direction.Sign() * _throwConstantForce.x;
        _physicsMovement.VelY = _throwConstantForce.y;
    }

    Vector2 GetInitVel(Vector2 startPos, Vector2 targetPos)
    {
        float height = startPos.y + _heightOffset;
        Vector2 vel = new Vector2();
        // Physics2D.gravity.y is negative, so the values under the roots are positive; with
        // gravity -9.81 and an offset of 3, vel.y is about 7.67 and the rise takes about 0.78
        // seconds.
        vel.y = Mathf.Sqrt(-2.0f * Physics2D.gravity.y * (height - startPos.y));

        float timeToMaxHeight = Mathf.Sqrt(-2.0f * (height - startPos.y) / Physics2D.gravity.y);
        // Expects the target no higher than the apex; a target at the start height falls for
        // another 0.78 seconds, so a 10 unit gap gives a vel.x of about 6.4.
        float timeToTarget = Mathf.Sqrt(-2.0f * (height - targetPos.y) / Physics2D.gravity.y);

        float totalTime = timeToMaxHeight + timeToTarget;

        vel.x = (targetPos.x - startPos.x) / (totalTime);

        return vel;
    }

    public override void Cancel()
    {
        _collideFX.Create(transform.position);
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        var collidable = col.GetComponent<ICollidable>();
        // The fuse lights only when the bomb touches something collidable while not rising, so
        // brushing a wall on the way up leaves it unlit.
        if (collidable != null && _physicsMovement.VelY <= 0)
        {
            _collideFX.Create(null, transform.position);
            _isFuseLit = true;
        }

        if (CanCollide(col))
        {
            _collisionHandler.OnTriggerEnter(col);   
        }

        // Enemy bombs go off on contact with the player instead of waiting for the fuse.
        if (!_isPlayer && ColliderHelper.IsPlayer(col))
        {
            Detonate();
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (CanCollide(col))
        {
            _collisionHandler.OnTriggerExit(col);
        }
    }

    private bool CanCollide(Collider2D col)
    {
        return true;
    }

    private void Update()
    {
        _physicsMovement.OnUpdate();
        _collisionHandler.FixPosition(ref _physicsMovement.VelX, ref _physicsMovement.VelY);
        transform.TranslateXY(_physicsMovement.VelX * Time.deltaTime, _physicsMovement.VelY * Time.deltaTime);
        
        if (_isFuseLit)
        {
            _denoteTime -= Time.deltaTime;
            if (_denoteTime < 0)
            {
                Detonate();
            }
        }

        if (!_physicsMovement.IsGrounded)
        {
            _renderTransform.Rotate(0, 0, RotateSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Zero-distance circle cast works as an overlap test. Only the main player takes damage and is
    /// pushed away from the bomb centre, once however many of his colliders are in range.
    /// </summary>
    private void Detonate()
    {
        _explosionFX.Create(null, transform.position);

        RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, _radius, Vector2.zero);

        foreach (var hit in hits)
        {
            if (!_isPlayer && ColliderHelper.IsPlayer(hit.collider))
            {
                Player player = MainGame.MainPlayer;
                // Knockback points away from the bomb: a player at x 2 with the bomb at x 5 is
                // pushed Left, and equal x pushes Right.
                player.OnDamaged(_owner, _damage, _force, player.transform.position.x < transform.position.x ? HDirection.Left : HDirection.Right);
                break;
            }
        }

        Destroy(gameObject);
    }
}
