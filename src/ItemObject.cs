using System;
using UnityEngine;

/// <summary>
/// Pooled pickup. Spread with a force it falls and bounces (ItemConfig physics), becomes
/// collectable after ReadyTime, blinks out at the end of its ItemData.LifeTime and goes back to
/// ItemManager's pool; placed with PutItemInScene it is ready at once and stays.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class ItemObject : MonoBehaviour
{
    #region Variables
    private static readonly float BlinkTime = 2f;
    private static readonly float BlinkInterval = 0.1f;

    /// <summary>
    /// Must match the pool the prefab belongs to (ItemConfig.OnValidate writes them).
    /// </summary>
    [SerializeField]
    private ItemType _itemType = ItemType.Coin;
    [SerializeField]
    private int _level = 1;

    private Collider2D _collider;
    private SpriteRenderer _renderer;
    private AnimationItem _animationItem;
    private ShadowComponent _shadow;
    private PhysicsMovement2 _movement;
    private CollisionHandler2 _collisionHandler;
    private Action _onReady;
    private bool _isMoving;
    private bool _isReady;
    private bool _isCollected;
    private bool _isHeld;
    private bool _isBlinking;
    private bool _showingNotification;
    private float _readyTime;
    /// <summary>
    /// Seconds left before the item expires; 0 or less never expires.
    /// </summary>
    private float _lifeTime;
    private float _blinkTime;
    #endregion

    #region Getter/Setter
    public ItemType ItemType { get { return _itemType; } set { _itemType = value; } }
    public int Level { get { return _level; } set { _level = value; } }
    public int Value { get { return SingletonScriptableObject<ItemConfig>.Instance.GetItemData(_itemType, _level).Value; } }
    public bool IsReady { get { return _isReady; } }
    public Collider2D Collider { get { return _collider; } }

    /// <summary>
    /// Called once when the item becomes ready, in place of MainPlayer.OnItemReady.
    /// </summary>
    public Action OnReady { set { _onReady = value; } }
    #endregion

    #region Unity methods
    private void Awake()
    {
        _collider = GetComponent<Collider2D>();
        _renderer = GetComponentInChildren<SpriteRenderer>();
        _animationItem = GetComponentInChildren<AnimationItem>();
        _shadow = new ShadowComponent(_collider, transform);
    }

    private void Update()
    {
        if (_isCollected)
        {
            return;
        }

        float deltaTime = Time.deltaTime;
        if (_isMoving)
        {
            _movement.OnUpdate();
            _collisionHandler.FixPosition(ref _movement.VelX, ref _movement.VelY);
            transform.TranslateXY(_movement.VelX * deltaTime, _movement.VelY * deltaTime);
        }
        _shadow.Update();

        if (!_isReady)
        {
            _readyTime -= deltaTime;
            if (_readyTime <= 0)
            {
                SetReady();
            }
        }

        if (_lifeTime > 0 && !_isHeld)
        {
            UpdateLife(deltaTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (_isMoving)
        {
            _collisionHandler.OnTriggerEnter(col);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (_isMoving)
        {
            _collisionHandler.OnTriggerExit(col);
        }
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Places a still item that is ready at once and never expires.
    /// </summary>
    public void PutItemInScene(Vector3 position)
    {
        Construct(position);
        _isMoving = false;
        _isReady = true;
        _lifeTime = 0;
    }

    /// <summary>
    /// Flings the item from position with a velocity; it turns ready after ItemConfig.ReadyTime.
    /// </summary>
    public void Spread(Vector3 position, float velX, float velY)
    {
        ItemConfig config = SingletonScriptableObject<ItemConfig>.Instance;
        Construct(position);
        _movement.VelX = velX;
        _movement.VelY = velY;
        _isMoving = true;
        _isReady = false;
        _readyTime = config.ReadyTime;
        _lifeTime = config.GetItemData(_itemType, _level).LifeTime;
    }

    /// <summary>
    /// Takes the item once it is ready: broadcasts ItemCollected and returns it to the pool. Value
    /// stays readable afterwards.
    /// </summary>
    public bool Collect()
    {
        if (!_isReady || _isCollected)
        {
            return false;
        }

        _isCollected = true;
        SoundManager.PlaySound(SoundID.CoinCollect);
        Messenger.Broadcast<ItemObject>(EventID.ItemCollected, this);
        ItemManager.ReturnItem(this);
        return true;
    }

    /// <summary>
    /// End-of-stage sweep: the caller counts the value itself, so nothing is broadcast.
    /// </summary>
    public void CollectEndGame()
    {
        if (_isCollected)
        {
            return;
        }

        _isCollected = true;
        SoundManager.PlaySound(SoundID.CoinCollect);
        ItemManager.ReturnItem(this);
    }

    /// <summary>
    /// Keeps the item from expiring once the stage is won, so the sweep still finds it.
    /// </summary>
    public void HoldItemEndGame()
    {
        _isHeld = true;
        StopBlink();
    }

    /// <summary>
    /// Shows the text above the item; repeated touches are ignored until it is gone.
    /// </summary>
    public void ShowNotification(NotificationText text)
    {
        if (_showingNotification)
        {
            return;
        }

        _showingNotification = true;
        TextManager.ShowNotification(text, transform.position, delegate(GameObject go)
        {
            _showingNotification = false;
        });
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Clears what the previous use from the pool left behind.
    /// </summary>
    private void Construct(Vector3 position)
    {
        transform.position = position;
        _movement = new PhysicsMovement2();
        ItemConfig config = SingletonScriptableObject<ItemConfig>.Instance;
        _movement.AirDrag = config.AirDrag;
        _movement.GroundDrag = config.GroundDrag;
        _movement.BounceMagnitude = config.BounceMagnitude;
        _movement.GravityScale = config.GravityScale;
        _collisionHandler = new CollisionHandler2(_collider);
        _collisionHandler.CollisionListener = _movement;

        _onReady = null;
        _isCollected = false;
        _isHeld = false;
        _showingNotification = false;
        StopBlink();
        _shadow.ForceUpdate();
    }

    private void SetReady()
    {
        _isReady = true;
        if (_onReady != null)
        {
            Action onReady = _onReady;
            _onReady = null;
            onReady();
        }
        else
        {
            MainGame.MainPlayer.OnItemReady(this);
        }
    }

    private void UpdateLife(float deltaTime)
    {
        _lifeTime -= deltaTime;
        if (_lifeTime <= 0)
        {
            _isCollected = true;
            ItemManager.ReturnItem(this);
            return;
        }

        if (_lifeTime <= BlinkTime && !_isBlinking)
        {
            _isBlinking = true;
            _blinkTime = 0;
            if (_animationItem != null)
            {
                _animationItem.Blink();
            }
        }

        // Items without frame animation blink by switching their renderer.
        if (_isBlinking && _animationItem == null)
        {
            _blinkTime += deltaTime;
            if (_blinkTime >= BlinkInterval)
            {
                _blinkTime -= BlinkInterval;
                _renderer.enabled = !_renderer.enabled;
            }
        }
    }

    /// <summary>
    /// Shows the item steadily again; an animated item restarts its frames from a random one.
    /// </summary>
    private void StopBlink()
    {
        _isBlinking = false;
        if (_animationItem != null)
        {
            _animationItem.Construct(_itemType, _level, -1);
        }
        else
        {
            _renderer.enabled = true;
        }
    }
    #endregion
}
