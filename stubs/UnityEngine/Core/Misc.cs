// Stand-in for the Unity engine (Random, LayerMask, Ray, RaycastHit, Physics, AnimationCurve, WWW, AndroidJava*, Profiler): small plain versions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();
        private static int _seed;

        public static int seed
        {
            get { return _seed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            _seed = seed;
            _random = new System.Random(seed);
        }

        public static float value
        {
            get { return (float)_random.NextDouble(); }
        }

        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            return min < max ? _random.Next(min, max) : max + 1 + _random.Next(0, min - max);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * Mathf.PI * 2f;
                float r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = value * Mathf.PI * 2f;
                float r = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r, z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); }
        }

        public static Quaternion rotation
        {
            get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
        }

        public static Color ColorHSV()
        {
            return Color.HSVToRGB(value, value, value);
        }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> _layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        private int _mask;

        public int value
        {
            get { return _mask; }
            set { _mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m = new LayerMask();
            m._mask = intVal;
            return m;
        }

        // Layers the project would define in its settings get numbers from 8 up, in the order asked.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int layer;
            if (!_layers.TryGetValue(layerName, out layer))
            {
                layer = 8 + _layers.Count - 5;
                if (layer > 31)
                {
                    return -1;
                }
                _layers[layerName] = layer;
            }
            return layer;
        }

        public static string LayerToName(int layer)
        {
            foreach (KeyValuePair<string, int> pair in _layers)
            {
                if (pair.Value == layer)
                {
                    return pair.Key;
                }
            }
            return string.Empty;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public Vector3 direction
        {
            get { return _direction; }
            set { _direction = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return _origin + _direction * distance;
        }

        public override string ToString()
        {
            return "Origin: " + _origin + ", Dir: " + _direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    // Nothing is simulated: raycasts hit nothing.
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray) { return false; }
        public static bool Raycast(Ray ray, float maxDistance) { return false; }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
        public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return new RaycastHit[0]; }
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    [Serializable]
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }

        public Keyframe(float time, float value)
            : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
            : this()
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    // Evaluates a Hermite spline through its keys, clamped outside them.
    [Serializable]
    public class AnimationCurve
    {
        private readonly List<Keyframe> _keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return _keys.ToArray(); }
            set
            {
                _keys.Clear();
                if (value != null)
                {
                    _keys.AddRange(value);
                }
                _keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length
        {
            get { return _keys.Count; }
        }

        public Keyframe this[int index]
        {
            get { return _keys[index]; }
        }

        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < _keys.Count && _keys[index].time < key.time)
            {
                index++;
            }
            if (index < _keys.Count && _keys[index].time == key.time)
            {
                return -1;
            }
            _keys.Insert(index, key);
            return index;
        }

        public void RemoveKey(int index)
        {
            _keys.RemoveAt(index);
        }

        public float Evaluate(float time)
        {
            if (_keys.Count == 0)
            {
                return 0f;
            }
            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }
            Keyframe last = _keys[_keys.Count - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (_keys[i].time < time)
            {
                i++;
            }
            Keyframe k0 = _keys[i - 1];
            Keyframe k1 = _keys[i];
            float dt = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));
        }
    }

    // No network access from the engine here: a request is done at once with an error and no data.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            Debug.Log("WWW: " + url + " (not fetched)");
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }

        public string error
        {
            get { return "WWW is not available"; }
        }

        public string text
        {
            get { return string.Empty; }
        }

        public byte[] bytes
        {
            get { return new byte[0]; }
        }

        public Texture2D texture
        {
            get { return null; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public void Dispose()
        {
        }
    }

    // Not Android here: every call returns the default of its type.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T Get<T>(string fieldName)
        {
            return default(T);
        }

        public void Set<T>(string fieldName, T val)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public void SetStatic<T>(string fieldName, T val)
        {
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name)
        {
        }

        public static void BeginSample(string name, Object targetObject)
        {
        }

        public static void EndSample()
        {
        }
    }
}
