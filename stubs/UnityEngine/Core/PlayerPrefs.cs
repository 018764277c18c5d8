// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): kept in memory and saved as JSON under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                    try
                    {
                        if (File.Exists(FilePath))
                        {
                            Dictionary<string, object> loaded = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath));
                            if (loaded != null)
                            {
                                _values = loaded;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
                    }
                }
                return _values;
            }
        }

        // Forgets what is in memory: the next read loads the file again (as a new run would).
        internal static void ClearMemory()
        {
            _values = null;
        }

        public static void SetInt(string key, int value) { Values[key] = (long)value; }
        public static void SetFloat(string key, float value) { Values[key] = (double)value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is long ? (int)(long)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is double ? (float)(double)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not write " + FilePath + ": " + e.Message);
            }
        }
    }
}
