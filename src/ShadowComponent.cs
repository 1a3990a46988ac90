/*
 * Plain helper, driven by its owner's Update, that keeps a shadow sprite on the ground under a
 * target. The constructor creates the shadow from the ItemShadow prefab with the target transform.
 * Update linecasts down for a platform at most every 0.1 seconds and repositions the shadow every
 * frame; ForceUpdate does both at once. Opacity fades with the target's height above the platform
 * top, and the shadow hides when no platform is found or the target is below the platform top.
 */
using UnityEngine;

public class ShadowComponent
{
    /// <summary>
    /// Serves both as the linecast length and as the height at which the fade reaches MinAlpha.
    /// </summary>
    private static readonly float MaxHeight = 3.5f * Configs.TileHeight;
    private static readonly float MinAlpha = 0.1f;
    private static readonly float MaxAlpha = 1f;
    private static readonly float HideAlpha = 0f;
    private Transform _targetTransform;
    private Transform _shadowTransform;
    private SpriteRenderer _spriteRenderer;
    private Collider2D _collider;
    private Collider2D _groundCollider;
    private float _raycastRate = 0.1f, _raycastCD;
    private Vector2 _start, _end;

    public ShadowComponent(Collider2D collider, Transform transform, float shadowSize = 1)
    {
        _collider = collider;
        _spriteRenderer = SingletonScriptableObject<PrefabFactory>.Instance.ItemShadow.Create(transform).GetComponent<SpriteRenderer>();
        _shadowTransform = _spriteRenderer.transform;
        _shadowTransform.SetScaleXY(shadowSize, shadowSize);
        _targetTransform = transform;
    }

    public void Update()
    {
        if (_raycastCD > 0)
            _raycastCD -= Time.deltaTime;
        else
        {
            _raycastCD = _raycastRate;
            RaycastGround();
        }
        FixShadowPosition();
    }

    public void ForceUpdate()
    {
        RaycastGround();
        FixShadowPosition();
    }

    private void FixShadowPosition()
    {
        if (_groundCollider == null)
        {
            _spriteRenderer.SetAlpha(HideAlpha);
            return;
        }
        if (ColliderHelper.Top(_groundCollider) > _targetTransform.position.y)
        {
            _spriteRenderer.SetAlpha(HideAlpha);
            return;
        }
        _shadowTransform.SetPositionXY(_targetTransform.position.x, ColliderHelper.Top(_groundCollider));
        // Mathf.Lerp clamps t to 0..1. On the platform alpha is 1, at half of MaxHeight it is
        // 0.55, and at MaxHeight or above it stays at 0.1.
        _spriteRenderer.SetAlpha(Mathf.Lerp(MaxAlpha, MinAlpha, (_targetTransform.position.y - ColliderHelper.Top(_groundCollider)) / MaxHeight));
    }

    private void RaycastGround()
    {
        _start.x = _targetTransform.position.x;
        // Starts just below the bottom of the target's collider, so the line does not begin inside
        // the target's own collider.
        _start.y = ColliderHelper.Bottom(_collider) - 0.01f;
        _end.x = _start.x;
        _end.y = _start.y - MaxHeight;
        RaycastHit2D[] hits = Cache.RaycastHits;
        // Hits are written into the shared Cache.RaycastHits buffer, so at most its length are
        // examined. The first platform in the results becomes the ground, and non-platform hits
        // are ignored.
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
}
