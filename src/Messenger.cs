using System;
using System.Collections.Generic;

/// <summary>
/// Event bus keyed by EventID; listeners take zero to three typed arguments and only hear
/// broadcasts of the same argument types.
/// </summary>
public static class Messenger
{
    private class Listener
    {
        public Delegate Handler;
        public bool Permanent;
    }

    private static readonly Dictionary<EventID, List<Listener>> _listeners = new Dictionary<EventID, List<Listener>>();

    /// <summary>
    /// A permanent listener survives Clear; so does any listener that is not a scene object's.
    /// </summary>
    public static void AddListener(EventID id, Callback handler, bool permanent = false)
    {
        Add(id, handler, permanent);
    }

    public static void AddListener<T>(EventID id, Callback<T> handler, bool permanent = false)
    {
        Add(id, handler, permanent);
    }

    public static void AddListener<T, U>(EventID id, Callback<T, U> handler, bool permanent = false)
    {
        Add(id, handler, permanent);
    }

    public static void AddListener<T, U, V>(EventID id, Callback<T, U, V> handler, bool permanent = false)
    {
        Add(id, handler, permanent);
    }

    /// <summary>
    /// Removes one registration of handler, whatever flag it was added with.
    /// </summary>
    public static void RemoveListener(EventID id, Callback handler, bool permanent = false)
    {
        Remove(id, handler);
    }

    public static void RemoveListener<T>(EventID id, Callback<T> handler, bool permanent = false)
    {
        Remove(id, handler);
    }

    public static void RemoveListener<T, U>(EventID id, Callback<T, U> handler, bool permanent = false)
    {
        Remove(id, handler);
    }

    public static void RemoveListener<T, U, V>(EventID id, Callback<T, U, V> handler, bool permanent = false)
    {
        Remove(id, handler);
    }

    public static void Broadcast(EventID id)
    {
        foreach (var listener in GetListeners(id))
        {
            var handler = listener.Handler as Callback;
            if (handler != null)
            {
                handler();
            }
        }
    }

    public static void Broadcast<T>(EventID id, T arg1)
    {
        foreach (var listener in GetListeners(id))
        {
            var handler = listener.Handler as Callback<T>;
            if (handler != null)
            {
                handler(arg1);
            }
        }
    }

    public static void Broadcast<T, U>(EventID id, T arg1, U arg2)
    {
        foreach (var listener in GetListeners(id))
        {
            var handler = listener.Handler as Callback<T, U>;
            if (handler != null)
            {
                handler(arg1, arg2);
            }
        }
    }

    public static void Broadcast<T, U, V>(EventID id, T arg1, U arg2, V arg3)
    {
        foreach (var listener in GetListeners(id))
        {
            var handler = listener.Handler as Callback<T, U, V>;
            if (handler != null)
            {
                handler(arg1, arg2, arg3);
            }
        }
    }

    /// <summary>
    /// Called at every scene unload: drops the listeners of scene objects that were not added as
    /// permanent. Listeners of plain objects and static methods stay.
    /// </summary>
    public static void Clear()
    {
        foreach (var list in _listeners.Values)
        {
            list.RemoveAll(l => !l.Permanent && l.Handler.Target is UnityEngine.Object);
        }
    }

    private static void Add(EventID id, Delegate handler, bool permanent)
    {
        List<Listener> list;
        if (!_listeners.TryGetValue(id, out list))
        {
            list = new List<Listener>();
            _listeners.Add(id, list);
        }
        list.Add(new Listener { Handler = handler, Permanent = permanent });
    }

    private static void Remove(EventID id, Delegate handler)
    {
        List<Listener> list;
        if (_listeners.TryGetValue(id, out list))
        {
            var index = list.FindIndex(l => l.Handler.Equals(handler));
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// A copy, so handlers may add or remove listeners while a broadcast runs.
    /// </summary>
    private static Listener[] GetListeners(EventID id)
    {
        List<Listener> list;
        return _listeners.TryGetValue(id, out list) ? list.ToArray() : new Listener[0];
    }
}
