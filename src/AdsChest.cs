/*
 * A breakable chest that reports that only player types can damage it and ignores damage flagged
 * as a special skill. Each accepted hit subtracts its damage from the hit points. While points
 * remain, the hit restarts a shake tween that rotates the chest's first child, or the chest itself
 * when it has no children, and turns the linked TV the other way at half the angle. When points
 * reach zero it plays the destroyed effect at its position, pauses the shake, resets the TV's
 * rotation, tells the TV it was collected and destroys its own object.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class AdsChest : ObjectBehaviour, IDamageable
{
    private const float ShakeAngle = 10f;
    private const float ShakeDuration = 0.5f;

    [SerializeField]
    private GameObject _destroyedEffect;
    [SerializeField]
    private AdsTV _adsTV;

    [SerializeField]
    private int _hp = 1;

    private Transform _chestTransform;
    private Tweener _shakeTweener;

    public override ObjectType Type
    {
        get { return ObjectType.Chest; }
    }

    private void Start()
    {
        if (transform.childCount > 0)
        {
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

    /// <summary>
    /// Returns true when the hit was applied, including the hit that destroys the chest, and false
    /// once hit points are already at or below zero.
    /// </summary>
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
                // The running shake is killed before a new one starts, so only one tween writes
                // these rotations at a time.
                _shakeTweener.SafeKill();

                _shakeTweener = TweenerHelper.GetShake(ShakeAngle, direction, ShakeDuration,
                    angle =>
                    {
                        _chestTransform.localRotation = Quaternion.Euler(0, 0, angle);
                        _adsTV.transform.localRotation = Quaternion.Euler(0, 0, -angle * 0.5f);
                    });
            }
            return true;
        }
        return false;
    }

    private void OnDestroyed()
    {
        EffectManager.PlayEffectAtOffset(_destroyedEffect, transform.position);

        if (_shakeTweener != null)
        {
            _shakeTweener.Pause();
            _adsTV.transform.localRotation = Quaternion.identity;
        }

        _adsTV.OnCollected();

        Destroy(gameObject);
    }

    #region IDamageable's members
    public bool CanDamagedBy(ObjectType type)
    {
        return type.IsPlayer();
    }

    public bool OnDamaged(DamageData data)
    {
        if (!data.IsSpecialSkill)
        {
            return OnDamaged(data.Damage, data.HDirection);
        }
        return false;
    }
    #endregion
}
