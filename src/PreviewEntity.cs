/*
 * Wraps a preview character's transform with its animator, a tint component and a ground shadow.
 * Construct must run first, and the owner then calls Update each frame to end the red hit flash,
 * keep the shadow under the character and advance the animation. Hiding moves the character off
 * screen instead of deactivating its GameObject, and SetTrigger ignores a repeat of the last
 * trigger.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using Random = UnityEngine.Random;

public class PreviewEntity
{
    public GameObject GameObject { get { return _gameObject; } }
    public Transform Transform { get { return _transform; } }
    public float AnimSpeed { set { _animationCmp.Speed = value; } }
    public Animator Animator { get { return _animationCmp.Animator; } }

    private static readonly float HitDuration = 0.1f;
    
    private GameObject _gameObject;
    private Transform _transform;
    private AnimationComponent _animationCmp;
    private ColorComponent _colorCmp;
    
    private Transform _shadowTransform;

    private bool _isHit;
    private float _hitTime;

    private int _lastTrigger;

    public PreviewEntity()
    {
    }

    public void Construct(Transform target)
    {
        _transform = target;
        _gameObject = target.gameObject;

        _animationCmp = new AnimationComponent();
        _animationCmp.Construct(_transform.GetComponentInChildren<Animator>());

        _colorCmp = new ColorComponent();
        _colorCmp.Construct(_transform);

        // The shadow comes from the shared prefab and is masked. Its EntityShadow behaviour is
        // removed and it is moved to the character's parent, so Update can place it directly.
        _shadowTransform = SingletonScriptableObject<PrefabFactory>.Instance.EntityShadow.Create(_transform).transform;
        _shadowTransform.GetComponentInChildren<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        _shadowTransform.gameObject.RemoveComponent<EntityShadow>();

        _shadowTransform.SetScaleXY(1f);
        _shadowTransform.SetParent(_transform.parent);
    }

    public void PlayHitColorEffect()
    {
        _isHit = true;
        _colorCmp.Color = Color.red;
        _hitTime = HitDuration;
    }

    public void Update()
    {
        if (_hitTime > 0f)
        {
            _hitTime -= Time.deltaTime;
        }

        // Once the 0.1 s set by PlayHitColorEffect has elapsed, the tint goes back to white.
        if (_isHit && _hitTime <= 0f)
        {
            _colorCmp.Color = Color.white;
        }

        if (GameObject.activeSelf)
        {
            _shadowTransform.SetLocalPositionXY(_transform.localPosition.x, 0f);
            _animationCmp.Update();
        }
    }

    public void Reset()
    {
        _transform.localRotation = Quaternion.identity;
        _animationCmp.Speed = 1f;
    }

    public void SetActive(bool active)
    {
        _animationCmp.Animator.enabled = active;
        _shadowTransform.gameObject.SetActive(active);
        if (!active)
        {
            // A hidden preview stays an active object but is moved to (1000, 1000), with its
            // animator and shadow switched off.
            _transform.localPosition = new Vector3(1000f, 1000f);
        }
        else
        {
            Reset();
        }
    }

    public void SetTrigger(int triggerHash)
    {
        // Ignoring a repeat of the last trigger keeps a running state from restarting;
        // ForceSetTrigger skips both this check and the active test.
        if (_gameObject.activeSelf && triggerHash != _lastTrigger)
        {
            _lastTrigger = triggerHash;
            _animationCmp.Trigger = triggerHash;
        }
    }

    public void ForceSetTrigger(int triggerHash)
    {
        _lastTrigger = triggerHash;
        _animationCmp.Trigger = triggerHash;
    }
}
