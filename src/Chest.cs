/*
 * Breakable container that shakes when hit and scatters its configured items when its hit points
 * run out. Only damage from a player sender is accepted. The private OnDamaged lowers hp, restarts
 * a shake tween on hits it survives and calls OnDestroyed at zero or below. OnDestroyed turns off
 * collision, plays the effect, spawns each entry with a positive count and destroys the object.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class Chest : ObjectBehaviour, ICollidable, IDamageable
{
    private static readonly float ShakeAngle = 10.0f;
    private static readonly float ShakeDuration = 0.5f;

    [SerializeField] private bool _standable;
    [SerializeField] private int _hp = 1;
    [SerializeField] private GameObject _destroyedEffect;
    [SerializeField] private ChestItem[] _items;
    private Transform _chestTransform;
    private DG.Tweening.Tweener _shakeTweener;

    public override ObjectType Type
    {
        get { return ObjectType.Chest; }
    }

    private void Start()
    {
        if (transform.childCount > 0)
        {
            // During a shake the first child rotates if there is one; otherwise the chest itself
            // rotates.
            _chestTransform = transform.GetChild(0);
        }
        else
        {
            _chestTransform = transform;
        }
    }

    protected override void OnDestroy()
    {
        _shakeTweener.SafeKill();

        base.OnDestroy();
    }

    private bool OnDamaged(int damage, HDirection direction)
    {
        if (_hp > 0)
        {
            _hp -= damage;
            if (_hp <= 0)
            {
                OnDestroyed();
            }
            else
            {
                // The previous tween is killed first so only one shake tween drives the rotation
                // at a time.
                _shakeTweener.SafeKill();
                _shakeTweener = TweenerHelper.GetShake(ShakeAngle, direction, ShakeDuration, delegate(float angle)
                {
                    _chestTransform.localRotation = Quaternion.Euler(0, 0, angle);
                });
            }

            // Returns true only while the chest still had hp; hits after it breaks report false.
            return true;
        }

        return false;
    }

    private void OnDestroyed()
    {
        // With the flag cleared, every IsCollidable side returns false from here on.
        _standable = false;

        EffectManager.PlayEffectAtOffset(_destroyedEffect, transform.position);
        var itemCount = _items.Length;
        // The force range uses the total across all entries, e.g. counts 3, 0 and 5 give 8, with
        // the zero entry skipped.
        var totalCount = 0;
        for (var i = 0; i < itemCount; ++i)
        {
            var item = _items[i];
            if (item.Count < 1) continue;
            totalCount += item.Count;
        }

        // 아이템 드랍
        var yOffset = GetComponent<Collider2D>().Height() * 0.5f;
        for (var i = 0; i < itemCount; ++i)
        {
            var item = _items[i];
            if (item.Count < 1) continue;

            var position = transform.position;
            // Each entry's x is jittered via Variance(0.1f), and y is raised by half the collider
            // height.
            position.x += ExtensionMethods.Variance(0.1f);
            position.y += yOffset;
            ItemSpread.SpreadItemEvenly(item.Type, position, item.Count, item.Level, SingletonScriptableObject<ItemConfig>.Instance.GetForceRangeType(totalCount));
        }

        Destroy(gameObject);
    }

    public bool IsCollidableLeft()
    {
        return _standable;
    }

    public bool IsCollidableTop()
    {
        return _standable;
    }

    public bool IsCollidableRight()
    {
        return _standable;
    }

    public bool IsCollidableBottom()
    {
        return _standable;
    }

    public bool CanDamagedBy(ObjectType type)
    {
        return type.IsPlayer();
    }

    public bool OnDamaged(DamageData data)
    {
        return data.IsSenderPlayer() && OnDamaged(data.Damage, data.HDirection);
    }
}
