/*
 * Breakable door that only player hits can damage. Each hit passes the remaining hp to the
 * animator. Hits that leave hp above zero play the hit animation; reaching zero plays the break
 * animation and an effect 0.9 units above the door, turns off collision and destroys the object
 * 0.1 s later.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class Door : ObjectBehaviour, ICollidable, IDamageable
{
    [SerializeField] private int _hp = 100;
    [SerializeField] private GameObject _destroyedEffect;
    private Animator _animator;
    private bool _isCollidable = true;

    public override ObjectType Type
    {
        get { return ObjectType.Door; }
    }

    protected override void Awake()
    {
        base.Awake();

        _animator = GetComponentInChildren<Animator>();
    }

    private bool OnDamaged(int damage)
    {
        if (_hp > 0)
        {
            _hp -= damage;
            _animator.SetInteger(TriggerHelper.Hp, _hp);

            if (_hp <= 0)
            {
                _animator.SetTrigger(TriggerHelper.Broken);
                var position = transform.position;
                position.y += 0.9f;
                EffectManager.PlayEffectAtOffset(_destroyedEffect, position);
                // Collision is turned off at once, so all IsCollidable sides return false during
                // the delay.
                _isCollidable = false;
                gameObject.DelayCall(0.1f, delegate { Destroy(gameObject); }, false);
            }
            else
            {
                _animator.SetTrigger(TriggerHelper.BeHit);
            }

            // Returns false once hp has reached zero, so hits that land during the destroy delay
            // are rejected.
            return true;
        }

        return false;
    }

    public bool IsCollidableLeft()
    {
        return _isCollidable;
    }

    public bool IsCollidableTop()
    {
        return _isCollidable;
    }

    public bool IsCollidableRight()
    {
        return _isCollidable;
    }

    public bool IsCollidableBottom()
    {
        return _isCollidable;
    }

    public bool CanDamagedBy(ObjectType type)
    {
        return type.IsPlayer();
    }

    public bool OnDamaged(DamageData data)
    {
        return data.IsSenderPlayer() && OnDamaged(data.Damage);
    }
}
