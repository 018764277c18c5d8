// Stand-in for the Unity engine (UnityEngine.Application, SystemInfo, QualitySettings): this machine's facts, nothing mobile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        private static string _persistentDataPath;
        private static readonly List<string> _openedUrls = new List<string>();

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static string identifier
        {
            get { return "com.fencing.game"; }
        }

        public static int targetFrameRate { get; set; }

        // The folder of this machine where the game keeps its files; FENCING_DATA_PATH overrides it.
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("FENCING_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FencingGame");
                    }
                    Directory.CreateDirectory(path);
                    _persistentDataPath = path;
                }
                return _persistentDataPath;
            }
        }

        // Forgets the folder, so the next read takes FENCING_DATA_PATH again (as a new run would).
        internal static void ResetDataPath()
        {
            _persistentDataPath = null;
        }

        public static string dataPath
        {
            get
            {
                string resources = Resources.RootPath;
                return string.IsNullOrEmpty(resources) ? persistentDataPath : Path.GetDirectoryName(resources);
            }
        }

        public static void OpenURL(string url)
        {
            _openedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        // As the engine at quit: PlayerPrefs are saved and the program ends (no frame runs after it; the host ends the process).
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerPrefs.Save();
            EngineLoop.HasQuit = true;
        }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            get { return 4096; }
        }
    }

    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2
    }

    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3
    }

    public static class QualitySettings
    {
        private static readonly string[] _names = { "Low", "Medium", "High" };
        private static int _level = 2;

        public static string[] names
        {
            get { return (string[])_names.Clone(); }
        }

        public static int vSyncCount { get; set; }
        public static ShadowQuality shadows { get; set; }
        public static ShadowResolution shadowResolution { get; set; }

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void SetQualityLevel(int index)
        {
            _level = Mathf.Clamp(index, 0, _names.Length - 1);
        }
    }
}
