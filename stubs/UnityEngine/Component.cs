// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }

        public Transform transform { get { return _gameObject._transform; } }

        internal override Object NameHolder { get { return _gameObject; } }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>();
        }

        /// <summary>Removes the component now (a Transform stays, as in Unity).</summary>
        internal override void DestroyNow()
        {
            if (_destroyed || this is Transform)
                return;
            _gameObject._components.Remove(this);
            EngineLoop.Unregister(this);
            _destroyed = true;
        }
    }
}
