// Stand-in for the maker's framework (PestelLib.Utils): small helpers for random numbers, enums, layers, clamping and cached prefs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PestelLib.Utils
{
    public static class RandomUtils
    {
        private static readonly System.Random _random = new System.Random();

        // A random integer in [min, max).
        public static int GetRandomNumber(int min, int max)
        {
            lock (_random)
            {
                return _random.Next(min, max);
            }
        }
    }

    public static class EnumUtils
    {
        public static T[] GetValues<T>() where T : struct, Enum
        {
            return (T[])Enum.GetValues(typeof(T));
        }
    }

    public static class LayerUtils
    {
        public static void ChangeLayersRecursively(GameObject gameObject, string layerName)
        {
            ChangeLayersRecursively(gameObject, LayerMask.NameToLayer(layerName));
        }

        public static void ChangeLayersRecursively(GameObject gameObject, int layer)
        {
            if (gameObject != null)
            {
                ChangeLayersRecursively(gameObject.transform, layer);
            }
        }

        public static void ChangeLayersRecursively(Transform transform, int layer)
        {
            if (transform == null)
            {
                return;
            }
            transform.gameObject.layer = layer;
            for (int i = 0; i < transform.childCount; i++)
            {
                ChangeLayersRecursively(transform.GetChild(i), layer);
            }
        }
    }

    public static class PestelMathf
    {
        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }
    }

    // PlayerPrefs integers, read once and kept.
    public static class PlayerPrefsCached
    {
        private static readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            if (!_ints.TryGetValue(key, out value))
            {
                if (!PlayerPrefs.HasKey(key))
                {
                    return defaultValue;
                }
                value = PlayerPrefs.GetInt(key, defaultValue);
                _ints[key] = value;
            }
            return value;
        }
    }

    // The game's managers (marker).
    public interface IManager
    {
    }
}
