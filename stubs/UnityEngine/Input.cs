// Stand-in for the Unity engine: Input (mouse, keys, accelerometer) fed by the host each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Delete = 127,
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public partial class Input
    {
        // What the host set, and what the current frame reports.
        static Vector2 s_HostPointer;
        static bool s_HostPressed;
        static readonly List<KeyCode> s_HostKeys = new List<KeyCode>();

        static Vector3 s_MousePosition;
        static bool s_Mouse;
        static bool s_MouseDown;
        static bool s_MouseUp;
        static readonly List<KeyCode> s_KeysDown = new List<KeyCode>();
        static Vector3 s_Acceleration;

        static Input()
        {
            Engine.onReset += Clear;
        }

        static void Clear()
        {
            s_HostPointer = Vector2.zero;
            s_HostPressed = false;
            s_HostKeys.Clear();
            s_MousePosition = Vector3.zero;
            s_Mouse = s_MouseDown = s_MouseUp = false;
            s_KeysDown.Clear();
            s_Acceleration = Vector3.zero;
        }

        /// <summary>Host: where the pointer is (screen pixels, origin bottom left) and whether button 0 is held.</summary>
        public static void SetPointer(Vector2 screenPos, bool pressed)
        {
            s_HostPointer = screenPos;
            s_HostPressed = pressed;
        }

        /// <summary>Host: the key reads as down (GetKeyDown/GetKey/GetKeyUp) during the next frame.</summary>
        public static void PressKey(KeyCode k)
        {
            s_HostKeys.Add(k);
        }

        /// <summary>Host: the device tilt read through Input.acceleration.</summary>
        public static void SetAcceleration(Vector3 a)
        {
            s_Acceleration = a;
        }

        // Engine.Step, once per frame before anything reads input.
        internal static void BeginFrame()
        {
            s_MouseDown = s_HostPressed && !s_Mouse;
            s_MouseUp = !s_HostPressed && s_Mouse;
            s_Mouse = s_HostPressed;
            s_MousePosition = new Vector3(s_HostPointer.x, s_HostPointer.y, 0f);
            s_KeysDown.Clear();
            s_KeysDown.AddRange(s_HostKeys);
            s_HostKeys.Clear();
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool GetMouseButton(int button) { return button == 0 && s_Mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }

        // A pressed key is down for one frame: its down, held and up all fall in that frame.
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_KeysDown.Contains(key); }

        // No wheel on the device.
        public static float GetAxis(string axisName) { return 0f; }

        // The device is driven as a mouse; there are no touches.
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index)
        {
            throw new System.ArgumentException("Index out of bounds.");
        }

        public static bool multiTouchEnabled { get; set; }

        public static Vector3 acceleration { get { return s_Acceleration; } }
    }
}
