// Stand-in for UnityEngine.PlayerPrefs (Unity engine): saved key/values, kept in memory and written as JSON to the file named by GAME_PREFS (else prefs.json).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string _loadedFrom;

        /// <summary>The values of the current file, read again whenever GAME_PREFS names another one.</summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("GAME_PREFS");
                // Changing GAME_PREFS drops every value not yet saved and reloads from the newly
                // named file, which Unity's single per-application store never does.
                if (_values == null || setting != _loadedFrom)
                {
                    _loadedFrom = setting;
                    _values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (KeyValuePair<string, JToken> pair in JObject.Parse(File.ReadAllText(FilePath)))
                        {
                            JToken v = pair.Value;
                            _values[pair.Key] = v.Type == JTokenType.Integer ? (object)v.Value<int>()
                                : v.Type == JTokenType.Float ? (object)v.Value<float>() : v.Value<string>();
                        }
                    }
                }
                return _values;
            }
        }

        private static string FilePath { get { return _loadedFrom ?? "prefs.json"; } }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        /// <summary>Writes every value to the file.</summary>
        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
