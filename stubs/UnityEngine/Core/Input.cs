// Stand-in for the Unity engine (UnityEngine.Input, Touch, KeyCode, Screen): nothing pressed unless a test sets it; a fixed 1920x1080 screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        KeypadEnter = 271,
        LeftShift = 304,
        LeftControl = 306,
        LeftAlt = 308,
        Mouse0 = 323
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public float updateInterval { get; set; }
        public Vector3 rotationRate { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static readonly HashSet<string> _buttons = new HashSet<string>();
        private static readonly HashSet<string> _buttonsDown = new HashSet<string>();
        private static readonly HashSet<string> _buttonsUp = new HashSet<string>();
        private static Touch[] _touches = new Touch[0];
        private static Gyroscope _gyro = new Gyroscope();

        public static Vector3 mousePosition { get; set; }

        public static Gyroscope gyro
        {
            get { return _gyro; }
        }

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= _touches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return _touches[index];
        }

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetMouseButton(int button) { return _held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return _down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetButtonDown(string buttonName) { return _buttonsDown.Contains(buttonName); }

        public static float GetAxis(string axisName)
        {
            float v;
            return _axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        // For tests: press or release a key (or Mouse0.. for mouse buttons); "down"/"up" last until the end of the next frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && _held.Add(key))
            {
                _down.Add(key);
            }
            else if (!pressed && _held.Remove(key))
            {
                _up.Add(key);
            }
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            SetKey(KeyCode.Mouse0 + button, pressed);
        }

        // The touches on the screen (a tap: one touch Began, then none).
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches;
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            _buttonsDown.Clear();
            _buttonsUp.Clear();
        }

        internal static void ResetInput()
        {
            EndFrame();
            _held.Clear();
            _buttons.Clear();
            _axes.Clear();
            _touches = new Touch[0];
            _gyro = new Gyroscope();
            mousePosition = Vector3.zero;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static event Action EventResolutionChange;

        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, width, height); }
        }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
