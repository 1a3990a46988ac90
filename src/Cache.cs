using UnityEngine;

/// <summary>
/// Shared buffers for the non-alloc physics queries; their content is valid only until the next
/// query.
/// </summary>
public static class Cache
{
    public static readonly Collider2D[] Colliders = new Collider2D[64];
    public static readonly RaycastHit2D[] RaycastHits = new RaycastHit2D[32];
}
