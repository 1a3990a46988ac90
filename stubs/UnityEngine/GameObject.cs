// Stand-in for UnityEngine.GameObject (Unity engine): holds components, active state and layer; scene objects are listed for Find.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>Every GameObject not yet destroyed, in creation order.</summary>
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _keepOnLoad;
        internal bool _asset;

        public GameObject(string name)
        {
            this.name = name;
            _transform = (Transform)CreateComponent(typeof(Transform));
            All.Add(this);
        }

        public int layer { get; set; }

        public Transform transform { get { return _transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return _activeSelf; } }

        /// <summary>Active itself and through all its parents, and part of the scene (not a prefab).</summary>
        public bool activeInHierarchy { get { return ActiveChain && !_transform.Root._gameObject._asset; } }

        /// <summary>This object and all its parents are active.</summary>
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    if (!t._gameObject._activeSelf || t._gameObject._destroyed)
                        return false;
                }
                return true;
            }
        }

        /// <summary>The active scene, or an invalid Scene for a prefab (an object outside every scene).</summary>
        public Scene scene { get { return _transform.Root._gameObject._asset ? default(Scene) : SceneManager.GetActiveScene(); } }

        public static GameObject Find(string name)
        {
            return All.Find(go => go.name == name && go.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy)
                Propagate(!was);
        }

        /// <summary>Sends OnEnable (with Awake the first time) or OnDisable through the part of the
        /// hierarchy whose activeInHierarchy just changed.</summary>
        internal void Propagate(bool active)
        {
            foreach (Component c in _components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null)
                    continue;
                if (active)
                    mb.Activate();
                else
                    mb.Deactivate(true);
            }
            foreach (Transform child in _transform._children.ToArray())
            {
                if (child._gameObject._activeSelf)
                    child._gameObject.Propagate(active);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the component (and those it requires); a MonoBehaviour on an active object gets
        /// Awake and OnEnable at once. A RectTransform replaces the Transform.</summary>
        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                    AddComponent(r.m_Type0);
            }
            if (typeof(RectTransform).IsAssignableFrom(type))
                return UseRectTransform();
            Component c = CreateComponent(type);
            var mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy)
                mb.Activate();
            return c;
        }

        /// <summary>A new component of the type (field initialisers run), without any message; the engine
        /// loop never sees a prefab asset's components.</summary>
        internal Component CreateComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Serialization.FillNulls(c);
            c._gameObject = this;
            _components.Add(c);
            if (_transform == null || !_transform.Root._gameObject._asset)
                EngineLoop.Register(c);
            return c;
        }

        /// <summary>Replaces the Transform with a RectTransform holding the same place in the hierarchy.</summary>
        internal RectTransform UseRectTransform()
        {
            var rect = _transform as RectTransform;
            if (rect != null)
                return rect;
            rect = new RectTransform();
            rect._gameObject = this;
            _transform.MoveTo(rect);
            _transform._destroyed = true;
            _components[0] = rect;
            _transform = rect;
            return rect;
        }

        internal Component GetComponent(Type type)
        {
            return _components.Find(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        /// <summary>The first T on this object or its children, depth first, among active objects.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!ActiveChain)
                return default(T);
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in _transform._children)
            {
                found = child._gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>Every T on this object and its children, depth first (on active objects unless includeInactive).</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            AddComponentsInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void AddComponentsInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !ActiveChain)
                return;
            foreach (Component c in _components)
            {
                if (c is T)
                    found.Add((T)(object)c);
            }
            foreach (Transform child in _transform._children)
                child._gameObject.AddComponentsInChildren(found, includeInactive);
        }

        /// <summary>The first T on this object or its parents, among active objects.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (!t._gameObject.ActiveChain)
                    continue;
                T found = t._gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>Destroys the hierarchy now: OnDisable, then OnDestroy, for every MonoBehaviour in it.</summary>
        internal override void DestroyNow()
        {
            if (_destroyed)
                return;
            var tree = new List<GameObject>();
            Collect(tree);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go._components.ToArray())
                    (c as MonoBehaviour)?.Deactivate(true);
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go._components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && mb._awoken && !mb._destroyed)
                        EngineLoop.Send(mb, "OnDestroy");
                }
            }
            _transform.Detach();
            foreach (GameObject go in tree)
            {
                foreach (Component c in go._components)
                {
                    c._destroyed = true;
                    EngineLoop.Unregister(c);
                }
                go._destroyed = true;
                All.Remove(go);
            }
        }

        private void Collect(List<GameObject> tree)
        {
            tree.Add(this);
            foreach (Transform child in _transform._children)
                child._gameObject.Collect(tree);
        }
    }
}
