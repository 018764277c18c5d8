// Stand-in for the maker's framework (PestelLib.Utils): small helpers for random numbers, enums, layers, hierarchy search,
// lists, clamping, cached prefs and assertions.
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
        public static void ChangeLayersRecursively(this GameObject gameObject, string layerName)
        {
            ChangeLayersRecursively(gameObject, LayerMask.NameToLayer(layerName));
        }

        public static void ChangeLayersRecursively(this GameObject gameObject, int layer)
        {
            if (gameObject != null)
            {
                ChangeLayersRecursively(gameObject.transform, layer);
            }
        }

        public static void ChangeLayersRecursively(this Transform transform, string layerName)
        {
            ChangeLayersRecursively(transform, LayerMask.NameToLayer(layerName));
        }

        public static void ChangeLayersRecursively(this Transform transform, int layer)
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

    public static class HierarchyUtils
    {
        // The first descendant (depth first) with the given name, or null.
        public static Transform FindInChildren(this Transform transform, string name)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                Transform found = FindInChildren(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static GameObject FindInChildren(this GameObject gameObject, string name)
        {
            Transform found = FindInChildren(gameObject.transform, name);
            return found != null ? found.gameObject : null;
        }
    }

    public static class ListUtils
    {
        // A random element of the list (the default value when it is empty).
        public static T RandomElement<T>(this List<T> list)
        {
            if (list == null || list.Count == 0)
            {
                return default(T);
            }
            return list[RandomUtils.GetRandomNumber(0, list.Count)];
        }
    }

    public static class Assert
    {
        // Stops the current call with an assertion failure carrying the message.
        public static void Throw(string message)
        {
            throw new InvalidOperationException(message);
        }
    }

    public static class PestelMathf
    {
        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }
    }

    // PlayerPrefs integers, kept in PlayerPrefs' own memory (so they follow its DeleteAll and a new run's load).
    public static class PlayerPrefsCached
    {
        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }
    }

    // The game's managers (marker).
    public interface IManager
    {
    }
}
