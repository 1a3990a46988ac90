/*
 * Carries one hit's parameters from attacker to target, plus a box used to find where the hit
 * landed. Instances come from a static queue: Create or GetFromPool hands one out with its value
 * fields reset, callers fill it through the Set methods, and ReturnToPool clears the references
 * and queues it for reuse. Targets such as Chest and Door use the sender helpers to accept only
 * hits from certain senders.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Box kept as a min corner (_x1, _y1) and a max corner (_x2, _y2).
/// </summary>
public struct AABB
{
    private float _x1;
    private float _y1;
    private float _x2;
    private float _y2;

    /// <summary>
    /// Orders each axis so the minimum comes first, e.g. (3, 5, 1, 2) stores x 1..3 and y 2..5.
    /// </summary>
    public void Construct(float x1, float y1, float x2, float y2)
    {
        if (x1 < x2)
        {
            _x1 = x1;
            _x2 = x2;
        }
        else
        {
            _x1 = x2;
            _x2 = x1;
        }

        if (y1 < y2)
        {
            _y1 = y1;
            _y2 = y2;
        }
        else
        {
            _y1 = y2;
            _y2 = y1;
        }
    }

    public void Construct(Collider2D col)
    {
        col.GetAABB(out _x1, out _y2, out _x2, out _y1);
    }

    public void Reset()
    {
        _x1 = _y1 = _x2 = _y2 = 0;
    }

    /// <summary>
    /// Center of the overlap between this box and the collider bounds: box x 0..2 with bounds 1..4
    /// gives (1 + 2) / 2 = 1.5. Overlap is not checked, so for boxes that don't touch, the result
    /// is the midpoint of the gap between their facing edges.
    /// </summary>
    public Vector3 GetIntersectionCenter(Collider2D col)
    {
        var bound = col.bounds;

        var x = (Mathf.Max(_x1, bound.min.x) + Mathf.Min(_x2, bound.max.x)) * 0.5f;
        var y = (Mathf.Max(_y1, bound.min.y) + Mathf.Min(_y2, bound.max.y)) * 0.5f;

        return new Vector3(x, y, 0);
    }
}

public class DamageData
{
    private MonoBehaviour _sender; public MonoBehaviour Sender { get { return _sender; } }
    private int _damage; public int Damage { get { return _damage; } }
    private int _force; public int Force { get { return _force; } }
    private Direction _direction; public Direction Direction { get { return _direction; } }
    public HDirection HDirection { get { return _direction.ToHDirection(); } }
    private bool _isForceDamage; public bool IsForceDamage { get { return _isForceDamage; } }
    private bool _isSpecialSkill; public bool IsSpecialSkill { get { return _isSpecialSkill; } }
    private bool _isCritical; public bool IsCritical { get { return _isCritical; } }
    private float _burnTime; public float BurnTime { get { return _burnTime; } }
    private GameObject _effectPrefab; public GameObject EffectPrefab { get { return _effectPrefab; } }
    private AABB _aabb;
    /// <summary>
    /// One queue shared by every DamageData user; ClearPool empties it.
    /// </summary>
    private static Queue<DamageData> _pool = new Queue<DamageData>();

    public void SetSender(MonoBehaviour sender)
    {
        _sender = sender;
    }

    public void SetDamage(int damage)
    {
        _damage = damage;
    }

    public void SetForce(int force)
    {
        _force = force;
    }

    public void SetDirection(Direction direction)
    {
        _direction = direction;
    }

    public void SetDirection(HDirection direction)
    {
        _direction = direction.ToDirection();
    }

    public void SetForceDamage(bool isForceDamage)
    {
        _isForceDamage = isForceDamage;
    }

    public void SetSpecialSkill(bool isSpecialSkill)
    {
        _isSpecialSkill = isSpecialSkill;
    }

    public void SetCritical(bool isCritical)
    {
        _isCritical = isCritical;
    }

    public void SetBurnTime(float time)
    {
        _burnTime = time;
    }

    public void SetEffectPrefab(GameObject prefab)
    {
        _effectPrefab = prefab;
    }

    public void SetAABB(float x1, float y1, float x2, float y2)
    {
        _aabb.Construct(x1, y1, x2, y2);
    }

    public void SetAABB(Collider2D col)
    {
        _aabb.Construct(col);
    }

    public Vector3 GetIntersectionCenter(Collider2D col)
    {
        return _aabb.GetIntersectionCenter(col);
    }

    public bool IsSenderPlayer()
    {
        if (_sender != null)
        {
            return _sender as Player != null;
        }

        return false;
    }

    /// <summary>
    /// Returns false when the sender is not an ObjectBehaviour, even if it is not null.
    /// </summary>
    public bool IsSenderObstacle()
    {
        if (_sender != null)
        {
            var behaviour = _sender as ObjectBehaviour;
            if (behaviour != null)
            {
                return behaviour.Type == ObjectType.Obstacle;
            }
        }

        return false;
    }

    public bool IsSenderPlayerGun()
    {
        if (_sender != null)
        {
            return _sender as LinearGunBullet != null;
        }

        return false;
    }

    public T CastSender<T>() where T : MonoBehaviour
    {
        if (_sender != null)
        {
            return _sender as T;
        }

        return null;
    }

    /// <summary>
    /// Only value fields are reset here; ReturnToPool has already nulled the sender and the effect
    /// prefab.
    /// </summary>
    public static DamageData GetFromPool()
    {
        if (_pool.Count > 0)
        {
            var inst = _pool.Dequeue();
            inst._damage = 0;
            inst._force = 0;
            inst._direction = Direction.None;
            inst._isForceDamage = false;
            inst._isSpecialSkill = false;
            inst._isCritical = false;
            inst._burnTime = 0;
            inst._aabb.Reset();
            return inst;
        }

        return new DamageData();
    }

    /// <summary>
    /// GetFromPool may later hand this same instance to another caller, so the caller must not keep
    /// using it.
    /// </summary>
    public void ReturnToPool()
    {
        _sender = null;
        _effectPrefab = null;

        _pool.Enqueue(this);
    }

    public static void ClearPool()
    {
        _pool.Clear();
    }

    /// <summary>
    /// Burn time, effect prefab and box keep the values GetFromPool gave them, and this overload
    /// leaves the direction untouched; use the Set methods to change them.
    /// </summary>
    public static DamageData Create(MonoBehaviour sender, int damage, int force, bool isForceDamage = false, bool isSpecialSkill = false, bool isCritical = false)
    {
        var inst = GetFromPool();
        inst._sender = sender;
        inst._damage = damage;
        inst._force = force;
        inst._isForceDamage = isForceDamage;
        inst._isSpecialSkill = isSpecialSkill;
        inst._isCritical = isCritical;
        return inst;
    }

    /// <summary>
    /// Same as the first overload, but also stores the horizontal direction after converting it
    /// through ToDirection.
    /// </summary>
    public static DamageData Create(MonoBehaviour sender, int damage, int force, HDirection direction, bool isForceDamage = false, bool isSpecialSkill = false, bool isCritical = false)
    {
        var inst = GetFromPool();
        inst._sender = sender;
        inst._damage = damage;
        inst._force = force;
        inst._direction = direction.ToDirection();
        inst._isForceDamage = isForceDamage;
        inst._isSpecialSkill = isSpecialSkill;
        inst._isCritical = isCritical;
        return inst;
    }

    public static DamageData Create(MonoBehaviour sender, int damage, int force, Direction direction, bool isForceDamage = false, bool isSpecialSkill = false, bool isCritical = false)
    {
        var inst = GetFromPool();
        inst._sender = sender;
        inst._damage = damage;
        inst._force = force;
        inst._direction = direction;
        inst._isForceDamage = isForceDamage;
        inst._isSpecialSkill = isSpecialSkill;
        inst._isCritical = isCritical;
        return inst;
    }
}
