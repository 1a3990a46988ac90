// Stand-in for UnityEngine.Physics2D (Unity engine): queries over the live colliders, and trigger enter/stay/exit each fixed step (no bodies or forces).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        /// <summary>Every layer but Ignore Raycast.</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static Dictionary<long, Collider2D[]> _pairs = new Dictionary<long, Collider2D[]>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        /// <summary>Fills results with the colliders touching the box between the two corners; returns how many.</summary>
        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            var min = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y));
            var max = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y));
            int count = 0;
            foreach (Collider2D c in Query(layerMask))
            {
                if (count < results.Length && c.OverlapsBox(min, max))
                    results[count++] = c;
            }
            return count;
        }

        /// <summary>Fills results with the colliders the segment crosses, nearest first; returns how many.</summary>
        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<KeyValuePair<float, Collider2D>>();
            foreach (Collider2D c in Query(layerMask))
            {
                float fraction;
                if (c.Raycast(start, end, out fraction))
                    hits.Add(new KeyValuePair<float, Collider2D>(fraction, c));
            }
            hits.Sort((a, b) => a.Key.CompareTo(b.Key));
            int count = Mathf.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++)
                results[i] = new RaycastHit2D(hits[i].Value, start + (end - start) * hits[i].Key);
            return count;
        }

        /// <summary>The colliders touching the circle at origin (the cast itself is not swept: the game casts
        /// with a zero direction).</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Query(DefaultRaycastLayers))
            {
                if (c.OverlapsCircle(origin, radius))
                    hits.Add(new RaycastHit2D(c, origin));
            }
            return hits.ToArray();
        }

        private static List<Collider2D> Query(int layerMask)
        {
            return EngineLoop.Colliders.FindAll(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        /// <summary>One fixed step of triggers: OnTriggerExit2D for pairs that stopped touching (a collider
        /// disabled, destroyed or inactive counts), then OnTriggerEnter2D for new ones, then OnTriggerStay2D
        /// for those touching since an earlier step. A pair needs a trigger on one side; the parts of one
        /// hierarchy do not touch each other.</summary>
        internal static void Step()
        {
            List<Collider2D> live = EngineLoop.Colliders.FindAll(c => c.Live);
            var boxes = new Dictionary<Collider2D, Bounds>();
            foreach (Collider2D c in live)
                boxes[c] = c.bounds;
            live.Sort((a, b) => boxes[a].min.x.CompareTo(boxes[b].min.x));
            var pairs = new Dictionary<long, Collider2D[]>();
            for (int i = 0; i < live.Count; i++)
            {
                Collider2D a = live[i];
                for (int j = i + 1; j < live.Count && boxes[live[j]].min.x <= boxes[a].max.x; j++)
                {
                    Collider2D b = live[j];
                    if ((a.isTrigger || b.isTrigger) && !Related(a.transform, b.transform) && Touch(a, b))
                        pairs[Key(a, b)] = new[] { a, b };
                }
            }
            Dictionary<long, Collider2D[]> old = _pairs;
            _pairs = pairs;
            foreach (KeyValuePair<long, Collider2D[]> pair in old)
            {
                if (!pairs.ContainsKey(pair.Key))
                    Send("OnTriggerExit2D", pair.Value);
            }
            foreach (KeyValuePair<long, Collider2D[]> pair in pairs)
            {
                if (!old.ContainsKey(pair.Key))
                    Send("OnTriggerEnter2D", pair.Value);
            }
            foreach (KeyValuePair<long, Collider2D[]> pair in pairs)
            {
                if (old.ContainsKey(pair.Key))
                    Send("OnTriggerStay2D", pair.Value);
            }
        }

        private static void Send(string message, Collider2D[] pair)
        {
            EngineLoop.SendTrigger(pair[0], message, pair[1]);
            EngineLoop.SendTrigger(pair[1], message, pair[0]);
        }

        private static long Key(Collider2D a, Collider2D b)
        {
            return a._id < b._id ? ((long)a._id << 32) | (uint)b._id : ((long)b._id << 32) | (uint)a._id;
        }

        private static bool Touch(Collider2D a, Collider2D b)
        {
            var circle = a as CircleCollider2D;
            if (circle != null)
                return b.OverlapsCircle(circle.Center, circle.WorldRadius);
            Bounds box = a.bounds;
            return b.OverlapsBox(box.min, box.max);
        }

        /// <summary>One is the other or its ancestor.</summary>
        private static bool Related(Transform a, Transform b)
        {
            for (Transform t = a; t != null; t = t._parent)
            {
                if (t == b)
                    return true;
            }
            for (Transform t = b; t != null; t = t._parent)
            {
                if (t == a)
                    return true;
            }
            return false;
        }
    }
}
