// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset, ScriptableObject): text assets from the data folder, blank placeholders for the rest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset()
            : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public string text
        {
            get
            {
                int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
            }
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            ObjectCloner.InitSerializedDefaults(so, 0);
            EngineLoop.CallObjectMessage(so, "Awake");
            EngineLoop.CallObjectMessage(so, "OnEnable");
            return so;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object Asset;

        public Object asset
        {
            get { return Asset; }
        }
    }

    public static class Resources
    {
        private static readonly string[] Extensions = { ".json", ".txt", ".bytes", ".xml", ".csv", ".yaml", ".html", ".htm" };
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        private static string _rootPath;

        // The folder that holds the game's Resources data (src/Assets/Resources); found upwards from the program's folder unless set.
        public static string RootPath
        {
            get
            {
                if (_rootPath == null)
                {
                    _rootPath = FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory()) ?? string.Empty;
                }
                return _rootPath;
            }
            set { _rootPath = value; }
        }

        private static string FindRoot(string start)
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "src", "Assets", "Resources");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }

        // Every object of the type: inactive ones and assets too.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Array.ConvertAll(Object.FindObjectsOfType(typeof(T), false, true), o => (T)o);
        }

        internal static void ClearCache()
        {
            _cache.Clear();
        }

        private static string FindFile(string path)
        {
            string root = RootPath;
            if (string.IsNullOrEmpty(root) || string.IsNullOrEmpty(path))
            {
                return null;
            }
            string basePath = Path.Combine(root, path.Replace('\\', '/').TrimStart('/'));
            foreach (string ext in Extensions)
            {
                if (File.Exists(basePath + ext))
                {
                    return basePath + ext;
                }
            }
            return File.Exists(basePath) ? basePath : null;
        }

        public static Object Load(string path)
        {
            string file = FindFile(path);
            return file != null ? Load(path, typeof(TextAsset)) : Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + "|" + path;
            Object cached;
            if (_cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
            {
                return cached;
            }
            Object asset = Create(path, systemTypeInstance);
            if ((object)asset != null)
            {
                _cache[key] = asset;
            }
            return asset;
        }

        private static Object Create(string path, Type type)
        {
            string name = path == null ? string.Empty : path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindFile(path);
                if (file != null)
                {
                    TextAsset text = new TextAsset(File.ReadAllBytes(file));
                    text.name = name;
                    return text;
                }
                if (type == typeof(TextAsset))
                {
                    // A GIF kept as bytes (e.g. "Flags/Flags/<id>.gif") is art: a blank 1x1 GIF; missing data stays null.
                    return IsGif(path) ? new TextAsset(BlankGif) { name = name } : null;
                }
                type = typeof(GameObject);
            }
            if (type == typeof(GameObject))
            {
                return Placeholder.CreateAsset(name, null);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract)
                {
                    return null;
                }
                return Placeholder.CreateAsset(name, type).GetComponent(type);
            }
            if (type.IsAbstract)
            {
                return null;
            }
            return Placeholder.CreateBlankAsset(type, name);
        }

        private static readonly byte[] BlankGif = { (byte)'G', (byte)'I', (byte)'F', (byte)'8', (byte)'9', (byte)'a', 1, 0, 1, 0, 0, 0, 0, 0x3B };

        private static bool IsGif(string path)
        {
            return (path ?? string.Empty).EndsWith(".gif", StringComparison.OrdinalIgnoreCase);
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.Asset = Load(path, type);
            request.Complete();
            return request;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }
}
