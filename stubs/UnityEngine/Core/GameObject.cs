// Stand-in for the Unity engine (UnityEngine.GameObject): components, active state, tag/layer, lookups by name and tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;
        private string _tag = "Untagged";
        internal bool _isAsset;
        internal bool _lifecycleActive;
        internal Transform _transform;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _isAsset = EngineLoop.CreatingAssets;
            _lifecycleActive = !_isAsset && EngineLoop.Suspended == 0;
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            EngineLoop.Register(this);
        }

        public GameObject(string name, params Type[] components)
            : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal List<Component> ComponentList
        {
            get { return _components; }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        // Assets are in no scene.
        public UnityEngine.SceneManagement.Scene scene
        {
            get { return _isAsset ? default(UnityEngine.SceneManagement.Scene) : UnityEngine.SceneManagement.SceneManager.ActiveScene; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (_isAsset || _destroyed || !_activeSelf)
                {
                    return false;
                }
                Transform parent = _transform._parent;
                return (object)parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public string tag
        {
            get { return _tag; }
            set { _tag = value ?? "Untagged"; }
        }

        public int layer { get; set; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            EngineLoop.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (_destroyed)
            {
                throw new InvalidOperationException("AddComponent on a destroyed GameObject '" + name + "'.");
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                EnsureComponent(require.m_Type0);
                EnsureComponent(require.m_Type1);
                EnsureComponent(require.m_Type2);
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(_transform))
                {
                    return _transform;
                }
                return ReplaceTransform(componentType);
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            ObjectCloner.InitSerializedDefaults(component, 0);
            component._gameObject = this;
            _components.Add(component);
            EngineLoop.OnComponentAdded(component);
            return component;
        }

        private void EnsureComponent(Type type)
        {
            if (type != null && !type.IsAbstract && GetComponent(type) == null)
            {
                AddComponent(type);
            }
        }

        private Transform ReplaceTransform(Type type)
        {
            Transform old = _transform;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t._gameObject = this;
            t.CopyFrom(old);
            _transform = t;
            _components[_components.IndexOf(old)] = t;
            old._destroyed = true;
            return t;
        }

        internal void AddComponentSilently(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T && IsAlive(c))
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && IsAlive(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in _components)
            {
                if (c is T && IsAlive(c))
                {
                    results.Add((T)(object)c);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                Component own = GetComponent(type);
                if (own != null)
                {
                    return own;
                }
            }
            foreach (Transform child in _transform._children)
            {
                Component found = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            List<Component> found = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, found);
            foreach (Component c in found)
            {
                results.Add((T)(object)c);
            }
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && IsAlive(c))
                {
                    found.Add(c);
                }
            }
            foreach (Transform child in _transform._children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = _transform; (object)t != null; t = t._parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour && IsAlive(c) && EngineLoop.CallMessage(c, methodName, value))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in EngineLoop.SceneObjects())
                {
                    if ((object)go.transform._parent == null && go.name == rootName && go.activeInHierarchy)
                    {
                        if (slash < 0)
                        {
                            return go;
                        }
                        Transform t = go.transform.Find(path.Substring(slash + 1));
                        if ((object)t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go._tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go._tag == tag && go.activeInHierarchy)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
