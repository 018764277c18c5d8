// Stand-in for the Unity engine (prefab and scene data): blank placeholder objects for what the source doesn't hold.
using System;
using System.Reflection;

namespace UnityEngine
{
    public static class Placeholder
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static GameObject CreateObject(string name)
        {
            return new GameObject(name, typeof(RectTransform));
        }

        public static T Create<T>(string name) where T : Component
        {
            return (T)Create(typeof(T), name);
        }

        public static Component Create(Type type, string name)
        {
            GameObject go;
            Component component;
            EngineLoop.Suspended++;
            try
            {
                go = CreateObject(name);
                component = go.GetComponent(type) ?? go.AddComponent(type);
                FillFields(component);
            }
            finally
            {
                EngineLoop.Suspended--;
            }
            EngineLoop.RefreshActive(go);
            return component;
        }

        internal static GameObject CreateAsset(string name, Type componentType)
        {
            bool creating = EngineLoop.CreatingAssets;
            EngineLoop.CreatingAssets = true;
            try
            {
                GameObject go = CreateObject(name);
                if (componentType != null && componentType != typeof(GameObject))
                {
                    FillFields(go.GetComponent(componentType) ?? go.AddComponent(componentType));
                }
                return go;
            }
            finally
            {
                EngineLoop.CreatingAssets = creating;
            }
        }

        private static void FillFields(Component component)
        {
            Transform root = component.transform;
            for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    Type ft = f.FieldType;
                    bool isObject = ft == typeof(GameObject);
                    if (!isObject && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft.IsInterface))
                    {
                        continue;
                    }
                    if (!ObjectCloner.IsSerializedField(f) || Object.IsAlive((Object)f.GetValue(component)))
                    {
                        continue;
                    }
                    GameObject child = CreateObject(f.Name);
                    child.transform.SetParent(root, false);
                    if (isObject)
                    {
                        f.SetValue(component, child);
                    }
                    else if (typeof(Transform).IsAssignableFrom(ft))
                    {
                        f.SetValue(component, child.AddComponent(ft));
                    }
                    else
                    {
                        f.SetValue(component, child.GetComponent(ft) ?? child.AddComponent(ft));
                    }
                }
            }
        }
    }
}
