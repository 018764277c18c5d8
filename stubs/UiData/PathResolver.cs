// Stand-in for the maker's UiData (data binding): resolves a binding path ("A.B.C") over a context object by reflection.
using System;
using System.Reflection;

namespace UiData
{
    internal static class PathResolver
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static string[] Split(string path)
        {
            return (path ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
        }

        // The property holding the value at path: member "NameProperty" (as the contexts write them), else a member "Name" holding a Property.
        public static Property FindProperty(object root, string path)
        {
            var parts = Split(path);
            if (parts.Length == 0)
            {
                return null;
            }
            var owner = Walk(root, parts, parts.Length - 1);
            if (owner == null)
            {
                return null;
            }
            var last = parts[parts.Length - 1];
            return (GetMember(owner, last + "Property") ?? GetMember(owner, last + "EzVariableContext") ?? GetMember(owner, last)) as Property;
        }

        // The object at path, Property values unwrapped.
        public static object Resolve(object root, string path)
        {
            var parts = Split(path);
            return Walk(root, parts, parts.Length);
        }

        // Finds the [BindableMethod] (or any parameterless method) named by the path's last part, on its owner or the owner's model.
        public static Action FindMethod(object root, string path)
        {
            var parts = Split(path);
            if (parts.Length == 0)
            {
                return null;
            }
            var owner = Walk(root, parts, parts.Length - 1);
            var name = parts[parts.Length - 1];
            while (owner != null)
            {
                var method = owner.GetType().GetMethod(name, Flags, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    var target = owner;
                    return () => method.Invoke(target, null);
                }
                var reference = owner as IModelReference;
                owner = reference != null && reference.Model != owner ? reference.Model : null;
            }
            return null;
        }

        private static object Walk(object current, string[] parts, int count)
        {
            for (var i = 0; i < count && current != null; i++)
            {
                current = Step(current, parts[i]);
            }
            return current;
        }

        private static object Step(object owner, string name)
        {
            int index;
            var collection = owner as Collection;
            if (collection != null && int.TryParse(name, out index))
            {
                return index >= 0 && index < collection.ItemsCount ? collection.GetBaseItem(index) : null;
            }
            var value = GetMember(owner, name) ?? GetMember(owner, name + "EzVariableContext") ?? GetMember(owner, name + "Property");
            var property = value as Property;
            return property != null ? property.GetObjectValue() : value;
        }

        private static object GetMember(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, Flags | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0 && property.CanRead)
                {
                    return property.GetValue(owner);
                }
                var field = type.GetField(name, Flags | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field.GetValue(owner);
                }
            }
            return null;
        }
    }
}
