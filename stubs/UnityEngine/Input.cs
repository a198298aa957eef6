// Part of the stand-in for the engine (UnityEngine): Input (mouse and a single touch fed by the player), KeyCode, Touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get { return position; } }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Vector3 s_mouse, s_prevMouse;
        static bool s_button, s_down, s_up;
        static Touch[] s_touches = new Touch[0];
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();

        internal static void Feed(Vector3 pos, bool button)
        {
            bool moved = pos != s_mouse;
            s_prevMouse = s_mouse; s_mouse = pos;
            if (button && !s_button) s_down = true;
            if (!button && s_button) s_up = true;
            TouchPhase phase = s_down ? TouchPhase.Began : s_up ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary;
            s_button = button;
            s_touches = button || s_up
                ? new[] { new Touch { fingerId = 0, position = pos, deltaPosition = s_down ? Vector2.zero : (Vector2)(pos - s_prevMouse), phase = phase, tapCount = 1, deltaTime = Time.deltaTime } }
                : new Touch[0];
        }
        internal static void EndFrame()
        {
            s_down = s_up = false;
            s_keysDown.Clear(); s_keysUp.Clear();
            if (s_button) s_touches = new[] { new Touch { fingerId = 0, position = s_mouse, phase = TouchPhase.Stationary, tapCount = 1 } };
            else s_touches = new Touch[0];
        }
        internal static void Clear() { s_button = s_down = s_up = false; s_touches = new Touch[0]; s_keys.Clear(); s_keysDown.Clear(); s_keysUp.Clear(); }
        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && s_keys.Add(key)) s_keysDown.Add(key);
            if (!down && s_keys.Remove(key)) s_keysUp.Add(key);
        }

        public static Vector3 mousePosition { get { return s_mouse; } }
        public static bool GetMouseButton(int button) { return button == 0 && s_button; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static bool touchSupported { get { return Application.isMobilePlatform; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool mousePresent { get { return true; } }
        public static bool anyKey { get { return s_keys.Count > 0 || s_button; } }
        public static bool anyKeyDown { get { return s_keysDown.Count > 0 || s_down; } }
        public static string inputString { get { return ""; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 ? s_button : s_keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 ? s_down : s_keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 ? s_up : s_keysUp.Contains(key); }
        static KeyCode Parse(string name)
        {
            if (name == "escape") return KeyCode.Escape;
            if (name == "return" || name == "enter") return KeyCode.Return;
            if (name == "space") return KeyCode.Space;
            return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
        }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        public static bool GetButton(string name) { return name == "Fire1" ? s_button : false; }
        public static bool GetButtonDown(string name) { return name == "Fire1" ? s_down : name == "Cancel" && s_keysDown.Contains(KeyCode.Escape); }
        public static bool GetButtonUp(string name) { return name == "Fire1" && s_up; }
        public static float GetAxis(string name)
        {
            if (name == "Mouse X") return s_mouse.x - s_prevMouse.x;
            if (name == "Mouse Y") return s_mouse.y - s_prevMouse.y;
            if (name == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
            if (name == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
            return 0f;
        }
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static void ResetInputAxes() { Clear(); }
    }
}
