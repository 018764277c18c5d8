// Stand-in for the Unity engine (UnityEngine.Debug): writes to the console and keeps the lines for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        private static readonly List<string> _lines = new List<string>();
        private static readonly object _lock = new object();

        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static bool WriteToConsole { get; set; } = true;

        public static IList<string> Lines
        {
            get
            {
                lock (_lock)
                {
                    return _lines.ToArray();
                }
            }
        }

        public static event Action<string, LogType> LogWritten;

        public static void ClearLines()
        {
            lock (_lock)
            {
                _lines.Clear();
            }
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string line = type == LogType.Log ? text : type + ": " + text;
            lock (_lock)
            {
                _lines.Add(line);
            }
            if (WriteToConsole)
            {
                Console.WriteLine(line);
            }
            Action<string, LogType> handler = LogWritten;
            if (handler != null)
            {
                handler(text, type);
            }
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, message);
            }
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage)
            : base(userMessage == null ? message : message + " " + userMessage)
        {
        }
    }

    public static class Assert
    {
        public static bool raiseExceptions = true;

        private static void Fail(string message, string userMessage)
        {
            if (raiseExceptions)
            {
                throw new AssertionException(message, userMessage);
            }
            Debug.LogError(message + " " + userMessage);
        }

        public static void IsTrue(bool condition) { IsTrue(condition, null); }
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition) { IsFalse(condition, null); }
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }
        public static void IsNull(object value) { IsNull(value, null); }
        public static void IsNull(object value, string message) { if (value != null && !(value is Object && !(Object)value)) Fail("Value was not Null", message); }
        public static void IsNotNull(object value) { IsNotNull(value, null); }
        public static void IsNotNull(object value, string message) { if (value == null || (value is Object && !(Object)value)) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }
        public static void AreEqual<T>(T expected, T actual, string message) { if (!Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " == " + actual, message); }
        public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }
        public static void AreNotEqual<T>(T expected, T actual, string message) { if (Equals(expected, actual)) Fail("Values are equal. Expected: " + expected + " != " + actual, message); }
    }
}
