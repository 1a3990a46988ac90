// Stand-in for UnityEngine.Gizmos (Unity engine): editor scene-view drawing; does nothing here.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
