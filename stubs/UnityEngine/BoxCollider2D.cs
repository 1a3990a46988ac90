// Stand-in for UnityEngine.BoxCollider2D (Unity engine): a box collider of a size.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 _size = Vector2.one;

        public Vector2 size { get { return _size; } set { _size = value; } }

        internal override Vector2 HalfSize(Vector3 scale)
        {
            return new Vector2(Mathf.Abs(_size.x * scale.x) * 0.5f, Mathf.Abs(_size.y * scale.y) * 0.5f);
        }
    }
}
