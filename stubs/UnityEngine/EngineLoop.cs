// Stand-in (no Unity type): the engine's frame loop, which the host drives; it sends the Unity messages and runs coroutines, physics, tweens, Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>The length of a frame: 1/60 s.</summary>
        public const float FrameTime = 1f / 60f;

        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> Colliders = new List<Collider2D>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> _destroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<Action> _later = new List<Action>();
        private static int _frame;

        /// <summary>stand-in: runs one frame of 1/60 s in Unity's order.</summary>
        public static void Frame()
        {
            Input.NextFrame();
            _frame++;
            Time._deltaTime = FrameTime * Time.timeScale;
            Time._time += Time._deltaTime;
            Time._unscaledTime += FrameTime;
            Time._realtime = Time.realtimeSinceStartup + FrameTime;
            Time._outsideFrames.Reset();
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._awoken && !mb._pauseSent && mb.gameObject.activeInHierarchy)
                {
                    mb._pauseSent = true;
                    Send(mb, "OnApplicationPause", false);
                }
            }
            RunStarts();
            while (Time._fixedTime + Time.fixedDeltaTime <= Time._time + 1e-6)
            {
                Time._fixedTime += Time.fixedDeltaTime;
                Time._inFixedStep = true;
                SendAll("FixedUpdate");
                Physics2D.Step();
                Resume(co => co._wait is WaitForFixedUpdate);
                Time._inFixedStep = false;
            }
            RunStarts();
            SendAll("Update");
            Resume(co => co._steppedFrame < _frame && !(co._wait is WaitForFixedUpdate || co._wait is WaitForEndOfFrame)
                && (!(co._wait is WaitForSeconds) || Time._time + 1e-6 >= co._resumeAt)
                && (!(co._wait is Coroutine) || ((Coroutine)co._wait)._done));
            DG.Tweening.TweenEngine.Update(Time.deltaTime, Time.unscaledDeltaTime);
            RunStarts();
            SendAll("LateUpdate");
            Resume(co => co._wait is WaitForEndOfFrame);
            foreach (Action action in _later.ToArray())
                action();
            _later.Clear();
            for (int i = 0; i < _destroys.Count;)
            {
                KeyValuePair<Object, double> entry = _destroys[i];
                if (entry.Value > Time._time + 1e-6)
                {
                    i++;
                    continue;
                }
                _destroys.RemoveAt(i);
                entry.Key.DestroyNow();
            }
            SceneManager.LoadPending();
            Time._outsideFrames.Start();
        }

        /// <summary>stand-in: runs frames for the seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
                Frame();
        }

        /// <summary>stand-in: the app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            SendActive("OnApplicationPause", paused);
        }

        /// <summary>stand-in: the app quits: OnApplicationQuit, then PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            SendActive("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        /// <summary>stand-in: a prefab asset: a GameObject outside every scene, so it and its children get
        /// no messages (parent a child to it before adding components), are not found and stay through
        /// scene loads. Instantiate makes live copies of it in the scene.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go._asset = true;
            GameObject.All.Remove(go);
            return go;
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour)
                _behaviours.Add((MonoBehaviour)c);
            else if (c is Collider2D)
                Colliders.Add((Collider2D)c);
        }

        internal static void Unregister(Component c)
        {
            if (c is MonoBehaviour)
                _behaviours.Remove((MonoBehaviour)c);
            else if (c is Collider2D)
                Colliders.Remove((Collider2D)c);
        }

        /// <summary>Runs the call at the end of this frame (a service's answer that comes later).</summary>
        internal static void Later(Action action)
        {
            _later.Add(action);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroys.Add(new KeyValuePair<Object, double>(obj, Time._time + delay));
        }

        /// <summary>Calls the message on the behaviour: the first method of that name from its type up
        /// (private ones too). An exception is logged, as Unity does, and the loop goes on.</summary>
        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            Type type = mb.GetType();
            Dictionary<string, MethodInfo> methods;
            if (!_messages.TryGetValue(type, out methods))
                _messages[type] = methods = new Dictionary<string, MethodInfo>();
            MethodInfo method;
            if (!methods.TryGetValue(message, out method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = Array.Find(t.GetMethods(Declared), m => m.Name == message);
                methods[message] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(mb, arg == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>Sends the message to every behaviour of an active object that has had Awake.</summary>
        private static void SendActive(string message, object arg)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._awoken && !mb._destroyed && mb.gameObject.activeInHierarchy)
                    Send(mb, message, arg);
            }
        }

        /// <summary>Sends an update message to every started, enabled and active behaviour.</summary>
        private static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._started && mb._enableSent)
                    Send(mb, message);
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._started && mb._enableSent)
                {
                    mb._started = true;
                    Send(mb, "Start");
                }
            }
        }

        /// <summary>Sends a trigger message to every behaviour on the collider's object, if it is active.</summary>
        internal static void SendTrigger(Collider2D to, string message, Collider2D other)
        {
            GameObject go = to.gameObject;
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go._components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb._awoken && !mb._destroyed)
                    Send(mb, message, other);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in _coroutines)
            {
                if (co._owner == owner)
                    co._done = true;
            }
        }

        /// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
        private static void Step(Coroutine co)
        {
            co._steppedFrame = _frame;
            bool more;
            try
            {
                more = co._routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                co._done = true;
                return;
            }
            co._wait = co._routine.Current;
            var wait = co._wait as WaitForSeconds;
            if (wait != null)
                co._resumeAt = Time._time + wait._seconds;
        }

        private static void Resume(Predicate<Coroutine> ready)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (!co._done && ready(co))
                    Step(co);
            }
            _coroutines.RemoveAll(co => co._done);
        }
    }
}
