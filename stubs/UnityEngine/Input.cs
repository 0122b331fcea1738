// Stand-in for the Unity engine: device input as state the host or a test sets (pointer, keys, touches, axes, gyro).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Touch(Vector2 position, TouchPhase phase, Vector2 deltaPosition = default(Vector2), int fingerId = 0)
        {
            this.position = position; this.phase = phase; this.deltaPosition = deltaPosition; this.fingerId = fingerId;
            deltaTime = 0; tapCount = 1;
        }
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public Vector3 gravity { get; set; } = new Vector3(0, -1, 0);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    public static class Input
    {
        static Vector3 s_mouse;
        static bool s_fire, s_fireDown, s_fireUp;
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static Touch[] s_touches = new Touch[0];
        static Gyroscope s_gyro = new Gyroscope();

        static Input()
        {
            PlayerLoop.OnFrameEnd += EndFrame;
            PlayerLoop.OnReset += Clear;
        }

        // Stand-in: pointer (mouse or first finger) position and the "Fire1" button.
        public static void SetPointer(Vector2 pos, bool down)
        {
            s_mouse = new Vector3(pos.x, pos.y, 0);
            if (down && !s_fire) s_fireDown = true;
            if (!down && s_fire) s_fireUp = true;
            s_fire = down;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) s_keys.Add(key);
            else if (s_keys.Remove(key)) s_keysUp.Add(key);
        }

        public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }

        // Clears the one-frame edges (down/up) and the scroll wheel delta; runs at the end of each frame.
        public static void EndFrame()
        {
            s_fireDown = s_fireUp = false;
            s_keysUp.Clear();
            s_axes.Remove("Mouse ScrollWheel");
        }

        public static void Clear()
        {
            s_mouse = Vector3.zero;
            s_fire = false;
            EndFrame();
            s_keys.Clear(); s_axes.Clear();
            s_touches = new Touch[0];
            s_gyro = new Gyroscope();
        }

        public static Vector3 mousePosition => s_mouse;
        /// <summary>
        /// Only "Fire1" is known; any other button name returns false, unlike Unity, which throws
        /// ArgumentException for buttons not set up in the input manager.
        /// </summary>
        public static bool GetButton(string name) => name == "Fire1" && s_fire;
        public static bool GetButtonDown(string name) => name == "Fire1" && s_fireDown;
        public static bool GetButtonUp(string name) => name == "Fire1" && s_fireUp;
        public static bool GetKey(KeyCode key) => s_keys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_keysUp.Contains(key);
        /// <summary>
        /// Axes never set return 0 here, where Unity throws for an axis that is not defined.
        /// </summary>
        public static float GetAxis(string name) => s_axes.TryGetValue(name, out float v) ? v : 0f;
        public static int touchCount => s_touches.Length;
        public static Touch GetTouch(int index) => s_touches[index];
        public static Touch[] touches => (Touch[])s_touches.Clone();
        public static Gyroscope gyro => s_gyro;
    }
}
