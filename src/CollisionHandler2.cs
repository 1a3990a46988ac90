using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sorts the trigger contacts of a body by the side they touch, keeps only the sides the other
/// object is solid on (ICollidable), tells the listener, and stops velocity into a touching side.
/// </summary>
public class CollisionHandler2
{
    private Collider2D _collider;
    private ICollisionListener _listener;
    private List<Collider2D> _bottoms = new List<Collider2D>();
    private List<Collider2D> _tops = new List<Collider2D>();
    private List<Collider2D> _lefts = new List<Collider2D>();
    private List<Collider2D> _rights = new List<Collider2D>();

    public CollisionHandler2(Collider2D collider)
    {
        _collider = collider;
    }

    public ICollisionListener CollisionListener { set { _listener = value; } }

    public void OnTriggerEnter(Collider2D col)
    {
        var collidable = col.GetComponent<ICollidable>();
        if (collidable == null)
        {
            return;
        }

        switch (GetSide(col))
        {
            case CollisionSide.Bottom:
                if (collidable.IsCollidableTop())
                {
                    _bottoms.Add(col);
                    _listener.OnEnterBottom(col);
                }
                break;
            case CollisionSide.Top:
                if (collidable.IsCollidableBottom())
                {
                    _tops.Add(col);
                    _listener.OnEnterTop(col);
                }
                break;
            case CollisionSide.Left:
                if (collidable.IsCollidableRight())
                {
                    _lefts.Add(col);
                    _listener.OnEnterLeft(col);
                }
                break;
            case CollisionSide.Right:
                if (collidable.IsCollidableLeft())
                {
                    _rights.Add(col);
                    _listener.OnEnterRight(col);
                }
                break;
        }
    }

    public void OnTriggerExit(Collider2D col)
    {
        if (_bottoms.Remove(col))
        {
            _listener.OnExitBottom(col);
        }
        if (_tops.Remove(col))
        {
            _listener.OnExitTop(col);
        }
        if (_lefts.Remove(col))
        {
            _listener.OnExitLeft(col);
        }
        if (_rights.Remove(col))
        {
            _listener.OnExitRight(col);
        }
    }

    /// <summary>
    /// Zeroes the velocity parts that would push further into a touching solid side.
    /// </summary>
    public void FixPosition(ref float velX, ref float velY)
    {
        if (_bottoms.Count > 0 && velY < 0)
        {
            velY = 0;
        }
        if (_tops.Count > 0 && velY > 0)
        {
            velY = 0;
        }
        if (_lefts.Count > 0 && velX < 0)
        {
            velX = 0;
        }
        if (_rights.Count > 0 && velX > 0)
        {
            velX = 0;
        }
    }

    /// <summary>
    /// The side of this body that touches col: along the shallower overlap, toward col's centre.
    /// A wide ledge under a small body gives Bottom.
    /// </summary>
    private CollisionSide GetSide(Collider2D col)
    {
        Bounds a = _collider.bounds;
        Bounds b = col.bounds;
        float overlapX = Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x);
        float overlapY = Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y);
        if (overlapY <= overlapX)
        {
            return a.center.y >= b.center.y ? CollisionSide.Bottom : CollisionSide.Top;
        }
        return a.center.x >= b.center.x ? CollisionSide.Left : CollisionSide.Right;
    }
}
