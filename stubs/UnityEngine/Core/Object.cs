// Stand-in for the Unity engine (UnityEngine.Object): names, destroyed-object null semantics, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextInstanceId;
        private int _instanceId;
        private string _name;
        internal bool _destroyed;

        public Object()
        {
            _instanceId = ++_nextInstanceId;
        }

        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        public HideFlags hideFlags { get; set; }

        internal virtual string GetObjectName()
        {
            return _name ?? string.Empty;
        }

        internal virtual void SetObjectName(string value)
        {
            _name = value;
        }

        internal static bool IsAlive(Object o)
        {
            return (object)o != null && !o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = IsAlive(a);
            bool aliveB = IsAlive(b);
            if (!aliveA || !aliveB)
            {
                return !aliveA && !aliveB && ((object)a == null || (object)b == null || ReferenceEquals(a, b));
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && (object)o == null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsAlive(obj))
            {
                EngineLoop.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineLoop.DestroyNow(obj);
        }

        // Scene loads destroy no objects here, so there is nothing to keep.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)CloneObject(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)CloneObject(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)CloneObject(original, null, false, position, rotation);
        }

        private static Object CloneObject(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component component = original as Component;
            if ((object)go == null && (object)component == null)
            {
                ConstructorInfo copyConstructor = original.GetType().GetConstructor(new Type[] { original.GetType() });
                Object copy = copyConstructor != null ? (Object)copyConstructor.Invoke(new object[] { original }) : (Object)original.MemberwiseClone();
                if (copyConstructor == null)
                {
                    copy._instanceId = ++_nextInstanceId;
                    copy._destroyed = false;
                }
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = (object)go != null ? go : component.gameObject;
            Dictionary<Object, Object> map;
            GameObject root;
            EngineLoop.Suspended++;
            try
            {
                map = ObjectCloner.Clone(source);
                root = (GameObject)map[source];
                root.name = source.name + "(Clone)";
                Transform t = root.transform;
                if (position.HasValue)
                {
                    t.localPosition = position.Value;
                    t.localRotation = rotation.Value;
                }
                if ((object)parent != null)
                {
                    t.SetParent(parent, worldPositionStays || position.HasValue);
                    if (position.HasValue)
                    {
                        t.position = position.Value;
                        t.rotation = rotation.Value;
                    }
                }
            }
            finally
            {
                EngineLoop.Suspended--;
            }
            EngineLoop.RefreshActive(root);
            return (object)go != null ? (Object)root : map[component];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type, true, false);
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = FindObjectsOfType(typeof(T), false, false);
            T[] result = new T[found.Length];
            for (int i = 0; i < found.Length; i++)
            {
                result[i] = (T)found[i];
            }
            return result;
        }

        internal static Object[] FindObjectsOfType(Type type, bool firstOnly, bool includeInactive)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    result.Add(go);
                }
                foreach (Component c in go.ComponentList)
                {
                    if (type.IsInstanceOfType(c) && IsAlive(c))
                    {
                        result.Add(c);
                    }
                }
                if (firstOnly && result.Count > 0)
                {
                    break;
                }
            }
            return result.ToArray();
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1
    }
}
