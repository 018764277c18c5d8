// Stand-in for the Unity engine (UnityEngine.Debug): writes to the console and keeps the lines for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        private static readonly List<string> _lines = new List<string>();
        private static readonly object _lock = new object();

        public static bool WriteToConsole { get; set; } = true;

        // The host plays as a release build.
        public static bool isDebugBuild
        {
            get { return false; }
        }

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
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
