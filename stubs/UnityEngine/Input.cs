// Stand-in for UnityEngine.Input (Unity engine): the keys, mouse buttons and mouse position the host sets; no touch is ever down.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _toPress = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _toRelease = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return 0; } }

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException(nameof(index), "There are no touches.");
        }

        // stand-in: the host presses a key; GetKeyDown is true during the next frame, GetKey until released.
        public static void PressKey(KeyCode key) { _toPress.Add(key); }

        // stand-in: the host releases a key; GetKeyUp is true during the next frame.
        public static void ReleaseKey(KeyCode key) { _toRelease.Add(key); }

        // stand-in: the host moves the mouse to a screen position (a button is pressed with PressKey(KeyCode.Mouse0)).
        public static void MoveMouse(Vector3 position) { mousePosition = position; }

        // stand-in: EngineLoop calls this at the start of every frame.
        internal static void NextFrame()
        {
            _down.Clear();
            _up.Clear();
            foreach (KeyCode key in _toPress)
            {
                if (_held.Add(key))
                {
                    _down.Add(key);
                }
            }
            foreach (KeyCode key in _toRelease)
            {
                if (_held.Remove(key))
                {
                    _up.Add(key);
                }
            }
            _toPress.Clear();
            _toRelease.Clear();
        }
    }
}
