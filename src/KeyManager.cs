using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Routes the back key (Escape on desktop, Back on Android) to the listener added last, the one
/// on top.
/// </summary>
public static class KeyManager
{
    static List<IKeyEventListener> _listeners = new List<IKeyEventListener>();

    public static bool BackPressed { get; private set; }

    public static void AddListener(IKeyEventListener listener)
    {
        _listeners.Add(listener);
    }

    public static void RemoveListener(IKeyEventListener listener)
    {
        _listeners.Remove(listener);
    }

    public static void Update()
    {
        BackPressed = Input.GetKeyDown(KeyCode.Escape);
        if (_listeners.Count > 0)
        {
            _listeners[_listeners.Count - 1].OnUpdateKey();
        }
    }
}
