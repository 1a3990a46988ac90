// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scene loading at the end of the frame; the host registers what each scene holds.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static Scene _active = new Scene("");
        private static string _pending;

        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene()
        {
            return _active;
        }

        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            _pending = sceneName;
        }

        /// <summary>stand-in: the builder lays out the scene's objects when the scene loads; a scene without one is empty.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            _builders[name] = builder;
        }

        /// <summary>Runs a pending load: every object not kept by DontDestroyOnLoad is destroyed,
        /// sceneUnloaded is raised, then the new scene is built.</summary>
        internal static void LoadPending()
        {
            if (_pending == null)
                return;
            string next = _pending;
            _pending = null;
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (go.transform.parent == null && !go._keepOnLoad && !go._asset)
                    go.DestroyNow();
            }
            Scene old = _active;
            _active = new Scene(next);
            sceneUnloaded?.Invoke(old);
            Action builder;
            if (_builders.TryGetValue(next, out builder))
                builder();
        }
    }
}
