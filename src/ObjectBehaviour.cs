/*
 * Base for game objects: caches the Collider2D in Awake and lets subclasses report their
 * ObjectType and the last position used for collision direction.
 */
using UnityEngine;

public class ObjectBehaviour : MonoBehaviour
{
    protected Collider2D _collider; public Collider2D Collider { get { return _collider; } }
    public virtual ObjectType Type { get { return ObjectType.None; } }
    public virtual Vector3 LastPosition { get { return transform.position; } }
    public virtual bool IsGorilla { get { return false; } }

    /// <summary>
    /// A subclass that overrides Awake must call base, as Door does, or _collider stays null.
    /// </summary>
    protected virtual void Awake()
    {
        _collider = GetComponent<Collider2D>();
    }

    protected virtual void OnDestroy()
    {
    }

    public Direction GetCollisionDirection(ObjectBehaviour other)
    {
        return _collider.GetCollisionDirection(LastPosition, other._collider, other.LastPosition);
    }
}
