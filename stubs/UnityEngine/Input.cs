// Part of the stand-in for the engine (UnityEngine): Input (mouse and keys fed by the player), KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        static Vector3 s_mouse, s_prevMouse;
        static bool s_button, s_down;
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>();

        internal static void Feed(Vector3 pos, bool button)
        {
            s_prevMouse = s_mouse; s_mouse = pos;
            if (button && !s_button) s_down = true;
            s_button = button;
        }
        internal static void EndFrame()
        {
            s_down = false;
            s_keysDown.Clear();
        }
        internal static void Clear() { s_button = s_down = false; s_keys.Clear(); s_keysDown.Clear(); }
        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && s_keys.Add(key)) s_keysDown.Add(key);
            if (!down) s_keys.Remove(key);
        }

        public static Vector3 mousePosition { get { return s_mouse; } }
        public static bool GetMouseButton(int button) { return button == 0 && s_button; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        /// <summary>
        /// Unknown axis names give 0 here, where Unity throws for an axis not set up; the mouse
        /// axes are raw position deltas, without Unity's sensitivity scaling.
        /// </summary>
        public static float GetAxis(string name)
        {
            if (name == "Mouse X") return s_mouse.x - s_prevMouse.x;
            if (name == "Mouse Y") return s_mouse.y - s_prevMouse.y;
            return 0f;
        }
    }
}
