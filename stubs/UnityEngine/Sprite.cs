// Stand-in for UnityEngine.Sprite (Unity engine): a blank placeholder, 100x100 px at 100 px per unit.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
        public Vector4 border;
        public Rect rect = new Rect(0f, 0f, 100f, 100f);
    }
}
