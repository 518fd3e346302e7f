// Stand-in for the Unity engine: Input (a device whose keys, mouse and touches the player sets), KeyCode, Touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    /// <summary>
    /// The player sets the device state (SetKey, SetMouse, SetTouches); Engine.Frame takes a snapshot at the
    /// start of each frame, and Down/Up are the changes between two snapshots. Touch phases are derived too:
    /// a new fingerId is Began, a moved one Moved, an unmoved one Stationary, and a finger no longer set is reported
    /// once as Ended; a touch set with phase Ended/Canceled is reported once with that phase.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> s_device = new HashSet<KeyCode>(), s_now = new HashSet<KeyCode>(), s_prev = new HashSet<KeyCode>();
        static Vector3 s_deviceMouse, s_mouse, s_prevMouse;
        static Touch[] s_deviceTouches = new Touch[0], s_touches = new Touch[0];

        // ---- setters (the player) ----
        public static void SetKey(KeyCode key, bool down) { if (down) s_device.Add(key); else s_device.Remove(key); }
        public static void SetMouse(Vector3 position, bool down) { SetMouse(position, down, 0); }
        public static void SetMouse(Vector3 position, bool down, int button) { s_deviceMouse = position; SetKey(KeyCode.Mouse0 + button, down); }
        /// <summary>The fingers now on the screen (fingerId and position); phases are derived each frame.</summary>
        public static void SetTouches(Touch[] touches) { s_deviceTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

        internal static void NextFrame()
        {
            HashSet<KeyCode> t = s_prev; s_prev = s_now; s_now = t;
            s_now.Clear(); s_now.UnionWith(s_device);
            s_prevMouse = s_mouse; s_mouse = s_deviceMouse;
            List<Touch> r = new List<Touch>();
            foreach (Touch d in s_deviceTouches)
            {
                Touch n = d;
                int old = Array.FindIndex(s_touches, x => x.fingerId == d.fingerId && x.phase != TouchPhase.Ended && x.phase != TouchPhase.Canceled);
                if (d.phase == TouchPhase.Ended || d.phase == TouchPhase.Canceled)
                {
                    // a finger set as lifted is reported so once
                    if (Array.FindIndex(s_touches, x => x.fingerId == d.fingerId && x.phase == d.phase) >= 0) continue;
                    n.deltaPosition = old < 0 ? Vector2.zero : d.position - s_touches[old].position;
                }
                else if (old < 0) { n.phase = TouchPhase.Began; n.deltaPosition = Vector2.zero; n.tapCount = 1; }
                else
                {
                    n.deltaPosition = d.position - s_touches[old].position;
                    n.phase = n.deltaPosition.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
                    n.tapCount = s_touches[old].tapCount;
                }
                n.rawPosition = n.position;
                n.deltaTime = Engine.FrameTime;
                r.Add(n);
            }
            foreach (Touch o in s_touches)
                if (o.phase != TouchPhase.Ended && o.phase != TouchPhase.Canceled && Array.FindIndex(s_deviceTouches, x => x.fingerId == o.fingerId) < 0)
                {
                    Touch e = o; e.phase = TouchPhase.Ended; e.deltaPosition = Vector2.zero; r.Add(e);
                }
            s_touches = r.ToArray();
        }
        internal static void Reset()
        {
            s_device.Clear(); s_now.Clear(); s_prev.Clear();
            s_deviceMouse = s_mouse = s_prevMouse = Vector3.zero;
            s_deviceTouches = new Touch[0]; s_touches = new Touch[0];
        }

        // ---- Unity API ----
        public static bool GetKey(KeyCode key) { return s_now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_now.Contains(key) && !s_prev.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_now.Contains(key) && s_prev.Contains(key); }
        public static bool GetKey(string name) { return GetKey(ToKey(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(ToKey(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(ToKey(name)); }

        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return s_mouse; } }

        /// <summary>Horizontal/Vertical from the arrow and WASD keys; "Mouse X"/"Mouse Y" from the mouse's move; others 0.</summary>
        public static float GetAxis(string axis)
        {
            switch (axis)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
                case "Mouse X": return (s_mouse.x - s_prevMouse.x) * 0.1f;
                case "Mouse Y": return (s_mouse.y - s_prevMouse.y) * 0.1f;
            }
            return 0f;
        }

        public static bool multiTouchEnabled { get; set; }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

        static KeyCode ButtonKey(string name)
        {
            switch (name) { case "Jump": return KeyCode.Space; case "Fire1": return KeyCode.LeftControl; case "Cancel": return KeyCode.Escape; case "Submit": return KeyCode.Return; }
            return KeyCode.None;
        }
        /// <summary>Unity's key names: "a", "1", "space", "left", "return", "escape", "left shift" ...</summary>
        public static KeyCode ToKey(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            switch (n)
            {
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "enter": return KeyCode.Return;
                case "esc": return KeyCode.Escape;
            }
            KeyCode k;
            if (Enum.TryParse(n.Replace(" ", ""), true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
