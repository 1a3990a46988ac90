// Stand-in for UnityEngine.Collider2D (Unity engine): a 2D collider shape on a GameObject, with world bounds.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        private static int _count;
        internal readonly int _id = ++_count;
        [SerializeField] private bool _isTrigger;
        [SerializeField] private Vector2 _offset;

        public bool isTrigger { get { return _isTrigger; } set { _isTrigger = value; } }

        public Vector2 offset { get { return _offset; } set { _offset = value; } }

        /// <summary>The world box around the shape (offset, scale and rotation of the transform applied).</summary>
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 scale = t.lossyScale;
                Vector2 half = HalfSize(scale);
                Quaternion rot = t.rotation;
                Vector3 ax = rot * new Vector3(half.x, 0f, 0f), ay = rot * new Vector3(0f, half.y, 0f);
                var extents = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y), 0f);
                return new Bounds(Center, extents * 2f);
            }
        }

        /// <summary>The shape's centre in the world.</summary>
        internal Vector2 Center { get { return transform.TransformPoint(_offset); } }

        /// <summary>Half the shape's width and height at this world scale.</summary>
        internal virtual Vector2 HalfSize(Vector3 scale)
        {
            return Vector2.zero;
        }

        /// <summary>Enabled, not destroyed, on an active object of the scene.</summary>
        internal bool Live { get { return enabled && !_destroyed && gameObject.activeInHierarchy; } }

        internal virtual bool OverlapsBox(Vector2 min, Vector2 max)
        {
            Bounds b = bounds;
            return b.min.x <= max.x && b.max.x >= min.x && b.min.y <= max.y && b.max.y >= min.y;
        }

        internal virtual bool OverlapsCircle(Vector2 center, float radius)
        {
            Bounds b = bounds;
            var closest = new Vector2(Mathf.Clamp(center.x, b.min.x, b.max.x), Mathf.Clamp(center.y, b.min.y, b.max.y));
            return (closest - center).magnitude <= radius;
        }

        /// <summary>Where along the segment (0..1) it first enters the shape; 0 if it starts inside.</summary>
        internal virtual bool Raycast(Vector2 from, Vector2 to, out float fraction)
        {
            Bounds b = bounds;
            float enter = 0f, exit = 1f;
            fraction = 0f;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? from.x : from.y, d = axis == 0 ? to.x - from.x : to.y - from.y;
                float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            fraction = enter;
            return enter <= exit;
        }
    }
}
