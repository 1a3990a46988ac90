// Stand-in for UnityEngine.Resources (Unity engine): loads ScriptableObject assets from Resources/<path>.json beside the program; an asset's ScriptableObject fields, and the elements of its ScriptableObject arrays, load from the same folder by type name.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        /// <summary>The asset at the path (the same instance on each call), or null when there is none.
        /// Only ScriptableObjects exist here: made by type and filled from the JSON file.</summary>
        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        private static Object Load(string path, Type type)
        {
            Object asset;
            if (_loaded.TryGetValue(path, out asset))
                return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || !File.Exists(file))
                return null;
            ScriptableObject so = ScriptableObject.CreateInstance(type);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
            so.name = Path.GetFileName(path);
            _loaded[path] = so;
            // The assets it refers to load with it: here, by type name from the same folder.
            foreach (System.Reflection.FieldInfo f in Serialization.Fields(so.GetType(), true))
            {
                if (typeof(ScriptableObject).IsAssignableFrom(f.FieldType) && f.GetValue(so) == null)
                    f.SetValue(so, Load(Path.Combine(Path.GetDirectoryName(path), f.FieldType.Name), f.FieldType));
                else if (f.GetValue(so) is ScriptableObject[] elements)
                    for (int i = 0; i < elements.Length; i++)
                        if (elements[i] == null)
                            elements[i] = (ScriptableObject)Load(Path.Combine(Path.GetDirectoryName(path), f.FieldType.GetElementType().Name), f.FieldType.GetElementType());
            }
            return so;
        }
    }
}
