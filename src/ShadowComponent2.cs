/*
 * Shadow helper driven by its owner through LateUpdate, taking its collider from the target
 * transform. InitShadow must be called once to find ground and place the shadow right away. Each
 * LateUpdate first places the shadow on the known ground; when that ground is the target's parent
 * it stops there, so an object riding its platform never linecasts again. Otherwise it linecasts
 * down at most every 0.1 seconds and then places or hides the shadow. OnEnterBottom lets a contact
 * set the ground directly between linecasts.
 */
using UnityEngine;

public class ShadowComponent2
{
    private static readonly float MaxHeight = 3.5f * Configs.TileHeight;
    private static readonly float MinAlpha = 0.1f;
    private static readonly float MaxAlpha = 1f;
    private static readonly float HideAlpha = 0f;
    private Transform _targetTransform;
    private Transform _shadowTransform;
    private SpriteRenderer _spriteRenderer;
    private Collider2D _targetCollider;
    private Collider2D _groundCollider;
    private ICollisionListener _collisionListener;
    private float _raycastRate = 0.1f, _raycastCD;
    private Vector2 _start, _end;

    public ShadowComponent2(Transform targetTransform, float shadowSize = 1)
    {
        _targetTransform = targetTransform;
        // The target needs a Collider2D, because RaycastGround reads its bottom edge.
        _targetCollider = targetTransform.GetComponent<Collider2D>();
        _spriteRenderer = SingletonScriptableObject<PrefabFactory>.Instance.ItemShadow.Create(targetTransform).GetComponent<SpriteRenderer>();
        _shadowTransform = _spriteRenderer.transform;
        _shadowTransform.SetScaleXY(shadowSize);
    }

    public void InitShadow()
    {
        RaycastGround();
        LateUpdate();
    }

    public void SetShow(bool show)
    {
        _spriteRenderer.gameObject.SetShow(show);
    }

    public void LateUpdate()
    {
        if (_groundCollider != null)
        {
            _shadowTransform.SetPositionXY(_targetTransform.position.x, ColliderHelper.Top(_groundCollider));
            // Alpha is 1 on the ground and falls to 0.1 at MaxHeight, with t clamped by
            // Mathf.Lerp.
            _spriteRenderer.SetAlpha(Mathf.Lerp(MaxAlpha, MinAlpha, (_targetTransform.position.y - ColliderHelper.Top(_groundCollider)) / MaxHeight));
            // When the ground is the target's parent the shadow is already placed, so the timer
            // and linecast are skipped. The ground then stays fixed until OnEnterBottom changes
            // it.
            if (_groundCollider.transform == _targetTransform.parent)
                return;
        }
        if (_raycastCD > 0)
            _raycastCD -= Time.deltaTime;
        else
        {
            _raycastCD = _raycastRate;
            RaycastGround();
        }
        // fix shadow position
        if (_groundCollider == null)
        {
            _spriteRenderer.SetAlpha(HideAlpha);
            return;
        }
        _shadowTransform.SetPositionXY(_targetTransform.position.x, ColliderHelper.Top(_groundCollider));
        _spriteRenderer.SetAlpha(Mathf.Lerp(MaxAlpha, MinAlpha, (_targetTransform.position.y - ColliderHelper.Top(_groundCollider)) / MaxHeight));
    }

    private void RaycastGround()
    {
        _start.x = _targetTransform.position.x;
        // Starting 0.01 below the collider bottom keeps the target's own collider out of the
        // linecast.
        _start.y = ColliderHelper.Bottom(_targetCollider) - 0.01f;
        _end.x = _start.x;
        _end.y = _start.y - MaxHeight;
        RaycastHit2D[] hits = Cache.RaycastHits;
        int hitCount = Physics2D.LinecastNonAlloc(_start, _end, hits);
        if (hitCount == 0)
        {
            _groundCollider = null;
            return;
        }
        for (int i = 0; i < hitCount; i++)
        {
            if (ColliderHelper.IsPlatform(hits[i].collider))
            {
                _groundCollider = hits[i].collider;
                return;
            }
        }
        _groundCollider = null;
    }

    /// <summary>
    /// Sets the ground from a contact at once. A later timed linecast can still replace or clear
    /// it, unless the ground is the target's parent.
    /// </summary>
    public void OnEnterBottom(Collider2D col)
    {
        _groundCollider = col;
    }

    public void OnExitBottom(Collider2D col)
    {
    }
}
