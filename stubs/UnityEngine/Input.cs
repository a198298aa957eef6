// Part of the stand-in for the engine (UnityEngine): Input (mouse and a single touch fed by the player), KeyCode, Touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }
    public enum KeyCode
    {
        Escape = 27,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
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
        public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 ? s_button : s_keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 ? s_down : s_keysDown.Contains(key); }
        public static float GetAxis(string name)
        {
            if (name == "Mouse X") return s_mouse.x - s_prevMouse.x;
            if (name == "Mouse Y") return s_mouse.y - s_prevMouse.y;
            if (name == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
            if (name == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
            return 0f;
        }
    }
}
