// Stand-in for UnityEngine.CircleCollider2D (Unity engine): a circle collider of a radius.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float _radius = 0.5f;

        public float radius { get { return _radius; } set { _radius = value; } }

        /// <summary>The radius in the world (times the larger scale).</summary>
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return _radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        /// <summary>
        /// Passed through Collider2D.bounds, a rotated circle's box grows (at 45°, half width r√2),
        /// unlike Unity, where a circle's bounds stay 2r wide.
        /// </summary>
        internal override Vector2 HalfSize(Vector3 scale)
        {
            return new Vector2(WorldRadius, WorldRadius);
        }

        internal override bool OverlapsBox(Vector2 min, Vector2 max)
        {
            Vector2 c = Center;
            var closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            return (closest - c).magnitude <= WorldRadius;
        }

        internal override bool OverlapsCircle(Vector2 center, float radius)
        {
            return (Center - center).magnitude <= WorldRadius + radius;
        }

        internal override bool Raycast(Vector2 from, Vector2 to, out float fraction)
        {
            Vector2 d = to - from, f = from - Center;
            float r = WorldRadius, a = d.x * d.x + d.y * d.y, b = 2f * (f.x * d.x + f.y * d.y), c = f.x * f.x + f.y * f.y - r * r;
            fraction = 0f;
            if (c <= 0f)
                return true;
            float disc = b * b - 4f * a * c;
            if (a < 1e-12f || disc < 0f)
                return false;
            fraction = (-b - Mathf.Sqrt(disc)) / (2f * a);
            return fraction >= 0f && fraction <= 1f;
        }
    }
}
