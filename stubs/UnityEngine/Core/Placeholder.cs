// Stand-in for the Unity engine (prefab and scene data): blank placeholder objects for what the source doesn't hold.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Placeholder
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 3;

        // The host's table of what the source doesn't hold of a prefab or scene object: for a component type (or a GameObject
        // prefab's name), the components on its object (child null) and its named children ("a/b" for a grandchild) with
        // their components. A serialized field takes the child named as the field when the make-up gives one.
        private static readonly Dictionary<object, Dictionary<string, Type[]>> _makeUp = new Dictionary<object, Dictionary<string, Type[]>>();

        // The named children that the prefab holds inactive (a part its code activates when needed): for a component type, the
        // child names.
        private static readonly HashSet<string> _inactive = new HashSet<string>();

        // The tags of the named children that the code finds by tag: for a component type or prefab name and child, the tag.
        private static readonly Dictionary<string, string> _tags = new Dictionary<string, string>();

        // The prefab's serialized values that the source doesn't hold (e.g. a list of prefab names): for a component type, the
        // field's value set when a placeholder of it is filled.
        private static readonly Dictionary<Type, Dictionary<string, object>> _data = new Dictionary<Type, Dictionary<string, object>>();

        public static void SetData(Type type, string field, object value)
        {
            Dictionary<string, object> fields;
            if (!_data.TryGetValue(type, out fields))
            {
                fields = new Dictionary<string, object>();
                _data[type] = fields;
            }
            fields[field] = value;
        }

        public static void Compose(Type type, string child, params Type[] components)
        {
            Compose((object)type, child, components);
        }

        public static void Compose(string prefabName, string child, params Type[] components)
        {
            Compose((object)prefabName, child, components);
        }

        private static void Compose(object key, string child, Type[] components)
        {
            Dictionary<string, Type[]> parts;
            if (!_makeUp.TryGetValue(key, out parts))
            {
                parts = new Dictionary<string, Type[]>();
                _makeUp[key] = parts;
            }
            parts[child ?? string.Empty] = components;
        }

        // The child of the make-up is held inactive in the prefab.
        public static void ComposeInactive(Type type, string child, params Type[] components)
        {
            Compose((object)type, child, components);
            _inactive.Add(PartKey(type, child));
        }

        // The child of the make-up carries the tag in the prefab.
        public static void ComposeTagged(string prefabName, string child, string tag, params Type[] components)
        {
            Compose((object)prefabName, child, components);
            _tags[PartKey(prefabName, child)] = tag;
        }

        private static string PartKey(object key, string child)
        {
            return (key is Type ? ((Type)key).FullName : key) + "|" + child;
        }

        // Adds the component (unless there) with the make-up the table gives its type.
        public static Component AddComposed(GameObject go, Type type)
        {
            Component component = go.GetComponent(type) ?? go.AddComponent(type);
            Compose(go, type);
            return component;
        }

        private static void Compose(GameObject go, object key)
        {
            Dictionary<string, Type[]> parts;
            if (!_makeUp.TryGetValue(key, out parts))
            {
                return;
            }
            foreach (KeyValuePair<string, Type[]> part in parts)
            {
                GameObject target = go;
                foreach (string name in part.Key.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Transform found = target.transform.Find(name);
                    if (found == null)
                    {
                        GameObject child = CreateObject(name);
                        child.transform.SetParent(target.transform, false);
                        target = child;
                    }
                    else
                    {
                        target = found.gameObject;
                    }
                }
                foreach (Type t in part.Value)
                {
                    AddComposed(target, t);
                }
                string tag;
                if (_tags.TryGetValue(PartKey(key, part.Key), out tag))
                {
                    target.tag = tag;
                }
                if (key is Type && _inactive.Contains(PartKey(key, part.Key)))
                {
                    target.SetActive(false);
                }
            }
        }

        // Fills the fields of every component the object and its children carry so far.
        public static void FillAll(GameObject go)
        {
            foreach (Component component in go.GetComponentsInChildren<Component>(true))
            {
                if (!(component is Transform))
                {
                    FillFields(component);
                }
            }
        }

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
                component = AddComposed(go, type);
                FillAll(go);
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
                    AddComposed(go, OwnType(name, componentType));
                }
                else
                {
                    Compose(go, name);
                }
                FillAll(go);
                return go;
            }
            finally
            {
                EngineLoop.CreatingAssets = creating;
            }
        }

        // A prefab whose make-up names its own component as a kind of the asked type (a MessageBoxScreen prefab holding a
        // MessageBoxRevenueScreen) is made with that component.
        private static Type OwnType(string name, Type asked)
        {
            Dictionary<string, Type[]> parts;
            Type[] own;
            if (_makeUp.TryGetValue(name, out parts) && parts.TryGetValue(string.Empty, out own))
            {
                foreach (Type t in own)
                {
                    if (asked.IsAssignableFrom(t))
                    {
                        return t;
                    }
                }
            }
            return asked;
        }

        // The art a prefab's serialized fields would hold: a blank asset of the field's type.
        private static readonly Type[] ArtTypes =
        {
            typeof(Material), typeof(Texture), typeof(Mesh), typeof(Shader), typeof(AnimationClip),
            typeof(RuntimeAnimatorController), typeof(AudioClip)
        };

        public static void FillFields(Component component)
        {
            FillFields(component, 0);
        }

        // Fills the component's null serialized fields: a Component with the one the make-up gives the child named as the field,
        // else its own object's (or, a game type, an ancestor's) component of that type, else (as a
        // GameObject) with a blank child named as the field, whose fields are filled in turn a few levels down, as a prefab
        // would hold them; art with a blank asset.
        private static void FillFields(Component component, int depth)
        {
            Transform root = component.transform;
            for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                Dictionary<string, object> data;
                _data.TryGetValue(t, out data);
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (data != null && data.ContainsKey(f.Name))
                    {
                        f.SetValue(component, data[f.Name]);
                        continue;
                    }
                    Type ft = f.FieldType;
                    bool isObject = ft == typeof(GameObject);
                    bool isArt = IsArt(ft);
                    if (!isObject && !isArt && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft.IsInterface))
                    {
                        continue;
                    }
                    if (!ObjectCloner.IsSerializedField(f) || Object.IsAlive((Object)f.GetValue(component)))
                    {
                        continue;
                    }
                    if (isArt)
                    {
                        f.SetValue(component, CreateBlankAsset(ft, f.Name));
                        continue;
                    }
                    Transform named = root.Find(f.Name);
                    bool composed = named != null && !isObject && named.GetComponent(ft) != null;
                    Component own = isObject || composed || typeof(Transform).IsAssignableFrom(ft) ? null : component.GetComponent(ft) ?? Ancestor(root, ft);
                    if (own != null)
                    {
                        f.SetValue(component, own);
                        continue;
                    }
                    GameObject child = named != null ? named.gameObject : CreateObject(f.Name);
                    child.transform.SetParent(root, false);
                    if (isObject)
                    {
                        f.SetValue(component, child);
                        continue;
                    }
                    Component value = typeof(Transform).IsAssignableFrom(ft) ? child.AddComponent(ft) : AddComposed(child, ft);
                    f.SetValue(component, value);
                    if (depth < MaxDepth && !(value is Transform))
                    {
                        FillFields(value, depth + 1);
                    }
                }
            }
        }

        // A game component that an ancestor carries (a view's reference back to its screen): the prefab doesn't nest itself.
        private static Component Ancestor(Transform root, Type type)
        {
            if (type.Assembly == typeof(Placeholder).Assembly)
            {
                return null;
            }
            for (Transform t = root.parent; t != null; t = t.parent)
            {
                Component found = t.GetComponent(type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static bool IsArt(Type type)
        {
            foreach (Type art in ArtTypes)
            {
                if (art.IsAssignableFrom(type))
                {
                    return !type.IsAbstract;
                }
            }
            return false;
        }

        // A blank asset object (not a component) of the type, made as the engine would load it.
        internal static Object CreateBlankAsset(Type type, string name)
        {
            Object blank;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                blank = ScriptableObject.CreateInstance(type);
            }
            else if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                blank = (Object)Activator.CreateInstance(type, true);
            }
            else
            {
                blank = (Object)RuntimeHelpers.GetUninitializedObject(type);
            }
            blank.name = name;
            return blank;
        }
    }
}
