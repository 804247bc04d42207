// Stand-in for the Unity engine's Input: keys (and KeyCode.Mouse0 as mouse button 0) pressed through PlayerLoop.PressKey, no touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, Mouse0 = 323 }

    public enum TouchPhase { Ended = 3 }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);

        internal static void BeginFrame()
        {
            // A press reads as down for one frame and up the next; no key is held between.
            up = last;
            down = pending;
            pending = new HashSet<KeyCode>();
        }

        internal static void EndFrame()
        {
            last = down;
            down = new HashSet<KeyCode>();
            up = new HashSet<KeyCode>();
        }

        internal static void Clear()
        {
            pending.Clear();
            EndFrame();
            last = new HashSet<KeyCode>();
            mousePosition = Vector3.zero;
        }
    }
}
