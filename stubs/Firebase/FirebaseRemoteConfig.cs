// Stand-in for Firebase.RemoteConfig.FirebaseRemoteConfig (Firebase): the server has nothing new, so values are the defaults the game set.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        private static Dictionary<string, object> _defaults = new Dictionary<string, object>();

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            _defaults = new Dictionary<string, object>(defaults);
        }

        /// <summary>Completes at once, with nothing new.</summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            return Task.CompletedTask;
        }

        /// <summary>false: no fetched values to activate.</summary>
        public static bool ActivateFetched()
        {
            return false;
        }

        public static ConfigValue GetValue(string key)
        {
            object value;
            _defaults.TryGetValue(key, out value);
            return new ConfigValue(value);
        }
    }
}
