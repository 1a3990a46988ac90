// Stand-in for UnityEngine.RaycastHit2D (Unity engine): a collider hit by a 2D cast.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        private readonly Collider2D _collider;
        private readonly Vector2 _point;

        internal RaycastHit2D(Collider2D collider, Vector2 point)
        {
            _collider = collider;
            _point = point;
        }

        public Collider2D collider { get { return _collider; } }

        public Vector2 point { get { return _point; } }
    }
}
