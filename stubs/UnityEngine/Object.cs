// Stand-in for UnityEngine.Object (Unity engine): base of engine objects, with Unity's null semantics, Destroy, Instantiate and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool _destroyed;

        public string name
        {
            // In this stub the name can still be read after the object is destroyed, unlike Unity,
            // which throws MissingReferenceException there.
            get { return NameHolder._name; }
            set { NameHolder._name = value; }
        }

        /// <summary>The object whose name this is (a component shares its GameObject's).</summary>
        internal virtual Object NameHolder { get { return this; } }

        private static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o._destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = IsAlive(a), aliveB = IsAlive(b);
            return aliveA && aliveB ? ReferenceEquals(a, b) : aliveA == aliveB;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : other == null && !IsAlive(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Destroys the object at the end of the frame, or t seconds (scaled) later.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsAlive(obj))
                EngineLoop.ScheduleDestroy(obj, t);
        }

        /// <summary>Destroys the object now (the end of the frame has come).</summary>
        internal virtual void DestroyNow()
        {
            _destroyed = true;
        }

        /// <summary>Keeps the object's GameObject through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // Any GameObject gets the flag here, including one that has a parent, whereas Unity's
            // DontDestroyOnLoad only works for root GameObjects and components on them.
            GameObject go = target as GameObject ?? (target as Component)?._gameObject;
            if (go != null)
                go._keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>The components (or GameObjects) of type T on the active objects of the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T)
                    found.Add(go as T);
                foreach (Component c in go._components)
                {
                    if (c is T)
                        found.Add(c as T);
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, true, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return Clone(original, parent, worldPositionStays, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, true, position, rotation);
        }

        /// <summary>Clones a GameObject's hierarchy (for a component, its GameObject's) and returns the clone
        /// of original, placed at the world position and rotation given, else as the overload says; then the
        /// clones of MonoBehaviours get Awake and OnEnable. Any other object is copied field by field.</summary>
        private static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion rotation) where T : Object
        {
            // A null original is not checked here, so it reaches original.GetType() below and
            // throws NullReferenceException, whereas Unity's Instantiate throws ArgumentException
            // for a null original.
            GameObject source = original as GameObject ?? (original as Component)?._gameObject;
            var map = new Dictionary<Object, Object>();
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }

            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map, 0);
            }
            clone.name = source.name + "(Clone)";
            Transform t = clone._transform;
            if (parent == null || worldPositionStays)
            {
                t.position = source._transform.position;
                t.rotation = source._transform.rotation;
            }
            if (parent != null)
                t.SetParent(parent, worldPositionStays && !position.HasValue);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation;
            }
            if (clone.activeInHierarchy)
                clone.Propagate(true);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go._activeSelf = source._activeSelf;
            go.layer = source.layer;
            map[source] = go;
            foreach (Component c in source._components)
            {
                map[c] = c is Transform ? (c is RectTransform ? go.UseRectTransform() : go._transform) : go.CreateComponent(c.GetType());
            }
            foreach (Transform child in source._transform._children)
            {
                CloneTree(child._gameObject, map)._transform.Attach(go._transform);
            }
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Serialization.Fields(from.GetType(), true))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
            }
        }

        /// <summary>A serialized value as the clone holds it: plain values copied, references to objects
        /// of the cloned hierarchy pointed at their clones, other objects kept.</summary>
        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            Object obj = value as Object;
            Object mapped;
            if (value == null || type.IsValueType || value is string)
                return value;
            if (!ReferenceEquals(obj, null))
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            if (depth > 10)
                return null;
            if (type.IsArray)
            {
                var source = (Array)value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    array.SetValue(CopyValue(source.GetValue(i), type.GetElementType(), map, depth + 1), i);
                return array;
            }
            if (Serialization.IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    list.Add(CopyValue(item, type.GetGenericArguments()[0], map, depth + 1));
                return list;
            }
            object copy = Serialization.New(type);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
