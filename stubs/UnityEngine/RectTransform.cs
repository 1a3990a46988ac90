// Stand-in for UnityEngine.RectTransform (Unity engine): a UI Transform with anchors, pivot and size (plain values; anchoredPosition is the local position).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 _sizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return _anchorMin; } set { _anchorMin = value; } }
        public Vector2 anchorMax { get { return _anchorMax; } set { _anchorMax = value; } }
        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }
        public Vector2 pivot { get { return _pivot; } set { _pivot = value; } }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        /// <summary>The rectangle of sizeDelta around the pivot, in local space.</summary>
        public Rect rect
        {
            get { return new Rect(-_pivot.x * _sizeDelta.x, -_pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y); }
        }

        /// <summary>The lower left corner relative to the anchors.</summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(_sizeDelta.x * _pivot.x, _sizeDelta.y * _pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                _sizeDelta -= d;
                anchoredPosition += new Vector2(d.x * (1f - _pivot.x), d.y * (1f - _pivot.y));
            }
        }

        /// <summary>The upper right corner relative to the anchors.</summary>
        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(_sizeDelta.x * (1f - _pivot.x), _sizeDelta.y * (1f - _pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                _sizeDelta += d;
                anchoredPosition += new Vector2(d.x * _pivot.x, d.y * _pivot.y);
            }
        }
    }
}
