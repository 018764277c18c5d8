// Stand-in for the Unity engine (Random, LayerMask, Ray, RaycastHit, Physics, AnimationCurve, WWW, AndroidJava*, Profiler): small plain versions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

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
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> _layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        private int _mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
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
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return new RaycastHit[0]; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    // Evaluates a Hermite spline through its keys, clamped outside them.
    [Serializable]
    public class AnimationCurve
    {
        private readonly List<Keyframe> _keys = new List<Keyframe>();

        public AnimationCurve()
        {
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
    }

    // No network access from the engine here: a request is done at once with an error and no data.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            Debug.Log("WWW: " + url + " (not fetched)");
        }

        public string error
        {
            get { return "WWW is not available"; }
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

        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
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
    }
}
