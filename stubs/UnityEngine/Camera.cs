// Stand-in for UnityEngine.Camera (Unity engine): an orthographic view over the fixed Screen; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera of the scene.</summary>
        public static Camera main
        {
            get { return Array.Find(FindObjectsOfType<Camera>(), c => c.enabled); }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>Pixel coordinates to world ones; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            float x = (position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
            float y = (position.y / Screen.height - 0.5f) * 2f * orthographicSize;
            return new Vector3(center.x + x, center.y + y, center.z + position.z);
        }
    }
}
