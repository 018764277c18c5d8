// Stand-in for the maker's UiData (data binding): the base binding: finds its context up the hierarchy and binds its Path.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace UiData
{
    public class UIBinding : MonoBehaviour
    {
        public string Path;

        private bool _started;
        private bool _bound;

        public virtual IList<string> ReferencedPaths
        {
            get { return new List<string> { Path }; }
        }

        public virtual void Awake()
        {
        }

        private void Start()
        {
            _started = true;
            Rebind();
        }

        internal void ContextChanged()
        {
            if (_started)
            {
                Rebind();
            }
        }

        private void Rebind()
        {
            if (_bound)
            {
                Unbind();
            }
            _bound = true;
            Bind();
        }

        protected virtual void Bind()
        {
        }

        protected virtual void Unbind()
        {
        }

        protected virtual void OnChange()
        {
        }

        // The nearest context up the hierarchy that holds data (else the nearest one).
        protected UIDataContext GetContext(string path)
        {
            UIDataContext nearest = null;
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var context in t.GetComponents<UIDataContext>())
                {
                    if (context.DataObject != null)
                    {
                        return context;
                    }
                    if (nearest == null)
                    {
                        nearest = context;
                    }
                }
            }
            return nearest;
        }

        internal Property FindProperty(string path)
        {
            var context = GetContext(path);
            return context == null ? null : context.FindProperty(path);
        }

        protected void FillTextProperties(Dictionary<Type, Property> properties, string path)
        {
            var property = FindProperty(path);
            if (property != null)
            {
                properties[property.ValueType] = property;
            }
        }

        protected void SetTextValue(Dictionary<Type, Property> properties, string value)
        {
            foreach (var pair in properties)
            {
                pair.Value.SetObjectValue(Parse(value, pair.Key));
            }
        }

        internal static object Parse(string value, Type type)
        {
            if (type == typeof(string))
            {
                return value;
            }
            try
            {
                return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static string Text(object value)
        {
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    // Bindings that follow one property at Path: Bind subscribes to it and applies its value, Unbind lets it go.
    public abstract class UIPropertyBinding : UIBinding
    {
        private Property _property;

        internal object Value
        {
            get { return _property == null ? null : _property.GetObjectValue(); }
        }

        internal bool HasProperty
        {
            get { return _property != null; }
        }

        protected override void Bind()
        {
            base.Bind();
            _property = FindProperty(Path);
            if (_property != null)
            {
                _property.OnChange += OnChange;
                OnChange();
            }
        }

        protected override void Unbind()
        {
            base.Unbind();
            if (_property != null)
            {
                _property.OnChange -= OnChange;
                _property = null;
            }
        }
    }
}
