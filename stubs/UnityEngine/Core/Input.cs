// Stand-in for the Unity engine (UnityEngine.Input, Touch, KeyCode, Screen): nothing pressed unless a test sets it; a fixed 1920x1080 screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Quote = 39,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Semicolon = 59,
        Equals = 61,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        BackQuote = 96,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        KeypadEquals = 272,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        Numlock = 300,
        CapsLock = 301,
        ScrollLock = 302,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        LeftCommand = 310,
        RightCommand = 309,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        Mouse3 = 326,
        Mouse4 = 327,
        Mouse5 = 328,
        Mouse6 = 329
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
        public static Vector3 acceleration { get; set; }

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
            acceleration = Vector3.zero;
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
