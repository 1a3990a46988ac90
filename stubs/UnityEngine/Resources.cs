// Stand-in for UnityEngine.Resources (Unity engine): loads ScriptableObject assets from Resources/<path>.json beside the program.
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
            Object asset;
            if (_loaded.TryGetValue(path, out asset))
                return asset as T;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!typeof(ScriptableObject).IsAssignableFrom(typeof(T)) || !File.Exists(file))
                return null;
            ScriptableObject so = ScriptableObject.CreateInstance(typeof(T));
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
            so.name = Path.GetFileName(path);
            _loaded[path] = so;
            return (T)(Object)so;
        }
    }
}
