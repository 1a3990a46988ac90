using UnityEngine;

/// <summary>
/// Classifies colliders by their layer and reads their world box. Every method is an extension, so
/// both `ColliderHelper.IsPlatform(col)` and `col.IsPlatform()` work.
/// </summary>
public static class ColliderHelper
{
    private static readonly int PlayerLayer = LayerMask.NameToLayer("Player");
    private static readonly int EnemyLayer = LayerMask.NameToLayer("Enemy");
    private static readonly int PlatformLayer = LayerMask.NameToLayer("Platform");
    private static readonly int ItemLayer = LayerMask.NameToLayer("Item");
    private static readonly int ObstacleLayer = LayerMask.NameToLayer("Obstacle");
    /// <summary>
    /// Invisible walls sit on Ignore Raycast, so the ground raycasts pass through them.
    /// </summary>
    private static readonly int BlockLayer = LayerMask.NameToLayer("Ignore Raycast");

    public static bool IsPlayer(this Collider2D col)
    {
        return col.gameObject.layer == PlayerLayer;
    }

    public static bool IsEnemy(this Collider2D col)
    {
        return col.gameObject.layer == EnemyLayer;
    }

    public static bool IsPlatform(this Collider2D col)
    {
        return col.gameObject.layer == PlatformLayer;
    }

    public static bool IsItem(this Collider2D col)
    {
        return col.gameObject.layer == ItemLayer;
    }

    public static bool IsObstacle(this Collider2D col)
    {
        return col.gameObject.layer == ObstacleLayer;
    }

    public static bool IsBlock(this Collider2D col)
    {
        return col.gameObject.layer == BlockLayer;
    }

    /// <summary>
    /// A platform that nothing moves; a collider without a Platform component counts as static.
    /// </summary>
    public static bool IsStatic(this Collider2D col)
    {
        Platform platform = col.GetComponent<Platform>();
        return platform == null || platform.IsStatic;
    }

    public static bool HasComponent<T>(this Collider2D col)
    {
        return col.GetComponent<T>() != null;
    }

    public static float Left(this Collider2D col)
    {
        return col.bounds.min.x;
    }

    public static float Right(this Collider2D col)
    {
        return col.bounds.max.x;
    }

    public static float Top(this Collider2D col)
    {
        return col.bounds.max.y;
    }

    public static float Bottom(this Collider2D col)
    {
        return col.bounds.min.y;
    }

    public static float Height(this Collider2D col)
    {
        return col.bounds.size.y;
    }

    /// <summary>
    /// The out order is left, top, right, bottom.
    /// </summary>
    public static void GetAABB(this Collider2D col, out float left, out float top, out float right, out float bottom)
    {
        Bounds bounds = col.bounds;
        left = bounds.min.x;
        top = bounds.max.y;
        right = bounds.max.x;
        bottom = bounds.min.y;
    }

    /// <summary>
    /// Centre of the overlap of the two boxes.
    /// </summary>
    public static Vector3 GetIntersectionCenter(this Collider2D col, Collider2D other)
    {
        Bounds a = col.bounds;
        Bounds b = other.bounds;
        float x = (Mathf.Max(a.min.x, b.min.x) + Mathf.Min(a.max.x, b.max.x)) * 0.5f;
        float y = (Mathf.Max(a.min.y, b.min.y) + Mathf.Min(a.max.y, b.max.y)) * 0.5f;
        return new Vector3(x, y, 0);
    }

    /// <summary>
    /// The way col moved into other between their last positions and now: the axis on which the
    /// boxes met last decides. None when they already overlapped.
    /// </summary>
    public static Direction GetCollisionDirection(this Collider2D col, Vector3 lastPosition, Collider2D other, Vector3 otherLastPosition)
    {
        Bounds a = col.bounds;
        Bounds b = other.bounds;
        Vector3 moved = col.transform.position - lastPosition;
        Vector3 otherMoved = other.transform.position - otherLastPosition;
        float vx = moved.x - otherMoved.x;
        float vy = moved.y - otherMoved.y;
        // a at its last position relative to b at its last position.
        float tx = EntryTime(a.min.x - moved.x, a.max.x - moved.x, b.min.x - otherMoved.x, b.max.x - otherMoved.x, vx);
        float ty = EntryTime(a.min.y - moved.y, a.max.y - moved.y, b.min.y - otherMoved.y, b.max.y - otherMoved.y, vy);
        if (float.IsNegativeInfinity(tx) && float.IsNegativeInfinity(ty))
        {
            return Direction.None;
        }
        if (tx >= ty)
        {
            return vx > 0 ? Direction.Right : vx < 0 ? Direction.Left : Direction.None;
        }
        return vy > 0 ? Direction.Up : Direction.Down;
    }

    public static Direction GetCollisionDirection(this BoxCollider2D col, BoxCollider2D other, Vector3 lastPosition)
    {
        return GetCollisionDirection(col, lastPosition, other, other.transform.position);
    }

    /// <summary>
    /// Where other, moving from one position to the other, first touches this box (the end position
    /// when it never does); direction tells the way it was moving on the axis it hit.
    /// </summary>
    public static Vector3 GetCollisionPosition(this BoxCollider2D col, Vector3 from, Vector3 to, BoxCollider2D other, out Direction direction)
    {
        Bounds box = col.bounds;
        Bounds moving = other.bounds;
        Vector3 shift = from - other.transform.position;
        Vector3 delta = to - from;
        float enter = 0f;
        float exit = 1f;
        direction = Direction.None;
        if (!Sweep(moving.min.x + shift.x, moving.max.x + shift.x, box.min.x, box.max.x, delta.x, delta.x > 0 ? Direction.Right : Direction.Left, ref enter, ref exit, ref direction)
            || !Sweep(moving.min.y + shift.y, moving.max.y + shift.y, box.min.y, box.max.y, delta.y, delta.y > 0 ? Direction.Up : Direction.Down, ref enter, ref exit, ref direction)
            || enter > exit)
        {
            direction = Direction.None;
            return to;
        }
        return from + delta * enter;
    }

    /// <summary>
    /// This box's position when put against the given side of other, padding apart.
    /// </summary>
    public static Vector3 GetCollisionPosition(this BoxCollider2D col, BoxCollider2D other, Direction direction, float padding)
    {
        Vector3 position = col.transform.position;
        switch (direction)
        {
            case Direction.Right: position.x += other.Left() - col.Right() - padding; break;
            case Direction.Left: position.x += other.Right() - col.Left() + padding; break;
            case Direction.Up: position.y += other.Bottom() - col.Top() - padding; break;
            case Direction.Down: position.y += other.Top() - col.Bottom() + padding; break;
        }
        return position;
    }

    /// <summary>
    /// One axis of a swept box: false when it never meets the span; otherwise narrows the window of
    /// overlap and keeps the side of the latest entry.
    /// </summary>
    private static bool Sweep(float min, float max, float boxMin, float boxMax, float delta, Direction side, ref float enter, ref float exit, ref Direction direction)
    {
        if (delta == 0f)
        {
            return max >= boxMin && min <= boxMax;
        }
        float t1 = (boxMin - max) / delta;
        float t2 = (boxMax - min) / delta;
        if (Mathf.Min(t1, t2) > enter)
        {
            enter = Mathf.Min(t1, t2);
            direction = side;
        }
        exit = Mathf.Min(exit, Mathf.Max(t1, t2));
        return true;
    }

    /// <summary>
    /// When, in units of the relative move v, the span a reaches the span b: -infinity when they
    /// already overlap, +infinity when they never meet.
    /// </summary>
    private static float EntryTime(float aMin, float aMax, float bMin, float bMax, float v)
    {
        if (aMax >= bMin && aMin <= bMax)
        {
            return float.NegativeInfinity;
        }
        if (v > 0)
        {
            return aMax < bMin ? (bMin - aMax) / v : float.PositiveInfinity;
        }
        if (v < 0)
        {
            return aMin > bMax ? (bMax - aMin) / v : float.PositiveInfinity;
        }
        return float.PositiveInfinity;
    }
}
