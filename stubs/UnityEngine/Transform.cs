// Stand-in for UnityEngine.Transform (Unity engine): position, rotation and scale in a parent/child hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// World position, rotation and scale are recomputed from the parent chain on each read;
    /// lossyScale multiplies local scales axis by axis and ignores rotation, unlike Unity, where a
    /// rotated parent mixes the axes, so SetParent and TransformPoint can differ from Unity under
    /// rotated, unevenly scaled parents.
    /// </summary>
    public class Transform : Component
    {
        [SerializeField] private Vector3 _localPosition;
        [SerializeField] private Quaternion _localRotation = Quaternion.identity;
        [SerializeField] private Vector3 _localScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        /// <summary>The scale in the world (the product of the local scales).</summary>
        public Vector3 lossyScale
        {
            get
            {
                if (_parent == null)
                    return _localScale;
                Vector3 p = _parent.lossyScale;
                return new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z);
            }
        }

        internal Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = lossyScale;
            return position + rotation * new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
        }

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 d = Quaternion.Inverse(rotation) * (world - position);
            Vector3 s = lossyScale;
            return new Vector3(Divide(d.x, s.x), Divide(d.y, s.y), Divide(d.z, s.z));
        }

        private static float Divide(float a, float b)
        {
            return b != 0f ? a / b : 0f;
        }

        internal Transform Root
        {
            get
            {
                Transform t = this;
                while (t._parent != null)
                    t = t._parent;
                return t;
            }
        }

        public Transform parent { get { return _parent; } }

        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>Moves under the parent (last sibling); with worldPositionStays the world position,
        /// rotation and scale are kept, else the local ones.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent)
                return;
            GameObject go = _gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Detach();
            if (parent != null)
                Attach(parent);
            if (worldPositionStays)
            {
                Vector3 p = parent != null ? parent.lossyScale : Vector3.one;
                position = pos;
                rotation = rot;
                _localScale = new Vector3(Divide(scale.x, p.x), Divide(scale.y, p.y), Divide(scale.z, p.z));
            }
            if (wasActive != go.activeInHierarchy)
                go.Propagate(!wasActive);
        }

        internal void Attach(Transform parent)
        {
            _parent = parent;
            parent._children.Add(this);
        }

        internal void Detach()
        {
            if (_parent != null)
                _parent._children.Remove(this);
            _parent = null;
        }

        /// <summary>Hands this Transform's values and place in the hierarchy to its replacement.</summary>
        internal void MoveTo(Transform other)
        {
            other._localPosition = _localPosition;
            other._localRotation = _localRotation;
            other._localScale = _localScale;
            other._parent = _parent;
            if (_parent != null)
                _parent._children[_parent._children.IndexOf(this)] = other;
            foreach (Transform child in _children)
                child._parent = other;
            other._children.AddRange(_children);
            _children.Clear();
            _parent = null;
        }

        public void DetachChildren()
        {
            foreach (Transform child in _children.ToArray())
                child.SetParent(null, true);
        }

        /// <summary>The child of that name; a path "a/b" goes down level by level.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t._children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        /// <summary>
        /// Root objects give 0 here, and SetSiblingIndex leaves them where they are; Unity orders
        /// root objects among the scene's roots.
        /// </summary>
        public int GetSiblingIndex()
        {
            return _parent != null ? _parent._children.IndexOf(this) : 0;
        }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null)
                return;
            List<Transform> siblings = _parent._children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        /// <summary>Rotates by the Euler angles about the local axes.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }
}
