// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset object.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, CreateInstance runs no Awake or OnEnable.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        internal static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }
}
