// Stand-in for the Unity engine (Instantiate's copy): clones a GameObject hierarchy with its components and their serialized field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Dictionary<Object, Object> Clone(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new ReferenceComparer());
            bool creatingAssets = EngineLoop.CreatingAssets;
            EngineLoop.CreatingAssets = false;
            EngineLoop.Suspended++;
            try
            {
                CloneHierarchy(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    Component from = pair.Key as Component;
                    if ((object)from != null && !(from is Transform))
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                EngineLoop.Suspended--;
                EngineLoop.CreatingAssets = creatingAssets;
            }
            return map;
        }

        private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            if (source.transform.GetType() != typeof(Transform))
            {
                copy.AddComponent(source.transform.GetType());
            }
            copy.transform.CopyLocalValues(source.transform);
            map[source.transform] = copy.transform;
            if ((object)parent != null)
            {
                copy.transform._parent = parent;
                parent._children.Add(copy.transform);
            }
            foreach (Component c in source.ComponentList)
            {
                if (c is Transform || !Object.IsAlive(c))
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AddComponentSilently(cc);
                Behaviour b = c as Behaviour;
                if ((object)b != null)
                {
                    ((Behaviour)cc).enabled = b.enabled;
                }
                map[c] = cc;
                EngineLoop.OnComponentAdded(cc);
            }
            foreach (Transform child in source.transform._children)
            {
                CloneHierarchy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static bool IsEngineType(Type type)
        {
            return type.Assembly == typeof(Object).Assembly;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (f.IsInitOnly || f.IsLiteral || !IsSerializableType(f.FieldType))
                    {
                        continue;
                    }
                    if (!engine && !IsSerializedField(f))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
        }

        // As Unity's serializer does for a new component: serialized strings, arrays, lists and [Serializable] classes are never null.
        internal static void InitSerializedDefaults(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (f.IsLiteral || f.IsInitOnly || f.IsStatic || !IsSerializableType(f.FieldType) || f.GetValue(target) != null)
                    {
                        continue;
                    }
                    if (!engine && !IsSerializedField(f))
                    {
                        continue;
                    }
                    object value = DefaultValue(f.FieldType, depth);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        private static object DefaultValue(Type type, int depth)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsValueType || typeof(Object).IsAssignableFrom(type) || depth > 4)
            {
                return null;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            object instance = Activator.CreateInstance(type, true);
            InitSerializedDefaults(instance, depth + 1);
            return instance;
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t.IsValueType)
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string))
            {
                return value;
            }
            if (depth > 8)
            {
                return null;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            object instance = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
            {
                foreach (FieldInfo f in bt.GetFields(FieldFlags))
                {
                    if (!f.IsLiteral && !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializableType(f.FieldType))
                    {
                        f.SetValue(instance, CopyValue(f.GetValue(value), map, depth + 1));
                    }
                }
            }
            return instance;
        }

        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object x, Object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(Object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
