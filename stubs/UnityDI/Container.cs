// Stand-in for the maker's UnityDI Container: registrations by type (and optional name), resolved lazily; BuildUp fills [Dependency] members.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityDI
{
    public class Container
    {
        private class Registration
        {
            public Func<object> Factory;
            public bool Keep;
            public object Instance;
        }

        private readonly Dictionary<string, Registration> _registrations = new Dictionary<string, Registration>();

        private static string Key(Type type, string name)
        {
            return type.FullName + "|" + (name ?? string.Empty);
        }

        private void Add(Type type, string name, Func<object> factory, bool keep)
        {
            _registrations[Key(type, name)] = new Registration { Factory = factory, Keep = keep };
        }

        public void RegisterInstance<T>(T instance, string name = null)
        {
            _registrations[Key(typeof(T), name)] = new Registration { Keep = true, Instance = instance };
        }

        public void RegisterCustom<T>(Func<T> factory, string name = null)
        {
            Add(typeof(T), name, () => factory(), false);
        }

        public void RegisterSingleton<T>(string name = null)
        {
            RegisterSingleton<T, T>(name);
        }

        public void RegisterSingleton<TInterface, TImpl>(string name = null) where TImpl : TInterface
        {
            Add(typeof(TInterface), name, () =>
            {
                var instance = Activator.CreateInstance(typeof(TImpl));
                BuildUp(typeof(TImpl), instance);
                return instance;
            }, true);
        }

        public void RegisterUnitySingleton<T>(string name = null)
        {
            RegisterUnitySingleton<T, T>(name);
        }

        public void RegisterUnitySingleton<TInterface, TImpl>(string name = null) where TImpl : TInterface
        {
            Add(typeof(TInterface), name, () =>
            {
                var found = Object.FindObjectOfType(typeof(TImpl));
                if (found != null)
                {
                    return found;
                }
                return Placeholder.Create(typeof(TImpl), typeof(TImpl).Name);
            }, true);
        }

        // The object with the tag carries the component; the optional name registers it under that name (e.g. "Player", "Opponent").
        public void RegisterUnityTag<T>(string tag, string name = null)
        {
            Add(typeof(T), name, () =>
            {
                var go = GameObject.FindWithTag(tag);
                if (go == null)
                {
                    return null;
                }
                return typeof(T) == typeof(GameObject) ? (object)go : go.GetComponent(typeof(T));
            }, false);
        }

        public void RegisterUnityResource<T>(string path, string name = null)
        {
            Add(typeof(T), name, () => Resources.Load(path, typeof(T)), true);
        }

        public T Resolve<T>(string name = null)
        {
            var value = Resolve(typeof(T), name);
            return value is T ? (T)value : default(T);
        }

        // A type registered nowhere resolves to null.
        public object Resolve(Type type, string name = null)
        {
            Registration registration;
            if (!_registrations.TryGetValue(Key(type, name), out registration))
            {
                return null;
            }
            if (registration.Keep && IsAlive(registration.Instance))
            {
                return registration.Instance;
            }
            var value = registration.Factory == null ? null : registration.Factory();
            if (registration.Keep)
            {
                registration.Instance = value;
            }
            return IsAlive(value) ? value : null;
        }

        private bool IsRegistered(Type type, string name = null)
        {
            return _registrations.ContainsKey(Key(type, name));
        }

        public void BuildUp<T>(T target)
        {
            BuildUp(target == null ? typeof(T) : target.GetType(), target);
        }

        public void BuildUp(object target)
        {
            if (target != null)
            {
                BuildUp(target.GetType(), target);
            }
        }

        // Fills the [Dependency] fields and properties of type and its base classes. A component's unregistered
        // component-typed dependency comes from its own game object.
        public void BuildUp(Type type, object target)
        {
            if (target == null)
            {
                return;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(flags))
                {
                    var attribute = field.GetCustomAttribute<DependencyAttribute>();
                    if (attribute != null)
                    {
                        field.SetValue(target, Find(field.FieldType, attribute.Name, target));
                    }
                }
                foreach (var property in t.GetProperties(flags))
                {
                    var attribute = property.GetCustomAttribute<DependencyAttribute>();
                    if (attribute != null && property.CanWrite)
                    {
                        property.SetValue(target, Find(property.PropertyType, attribute.Name, target));
                    }
                }
            }
        }

        private object Find(Type type, string name, object target)
        {
            if (IsRegistered(type, name))
            {
                return Resolve(type, name);
            }
            var component = target as Component;
            if (component != null && typeof(Component).IsAssignableFrom(type))
            {
                var own = component.GetComponent(type);
                return own != null ? own : null;
            }
            return null;
        }

        private static bool IsAlive(object value)
        {
            var unityObject = value as Object;
            return unityObject is null ? value != null : unityObject != null;
        }
    }
}
