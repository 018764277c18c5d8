// Stand-in for the maker's UiData (data binding): the data side: Context, Property<T>, VariableContext<T>, Collection<T>, IModelReference, [BindableMethod].
using System;
using System.Collections;
using System.Collections.Generic;

namespace UiData
{
    public class Context
    {
    }

    public interface IModelReference
    {
        object Model { get; }
    }

    // Marks a method that a UICommandBinding may call.
    [AttributeUsage(AttributeTargets.Method)]
    public class BindableMethodAttribute : Attribute
    {
    }

    public abstract class Property
    {
        public event Action OnChange;

        internal abstract Type ValueType { get; }

        internal abstract object GetObjectValue();

        internal abstract void SetObjectValue(object value);

        protected void RaiseChange()
        {
            if (OnChange != null)
            {
                OnChange();
            }
        }
    }

    public class Property<T> : Property
    {
        private readonly bool _notifySameValue;
        private T _value;

        public Property()
        {
        }

        // true: every SetValue raises OnChange, even with the value it already holds.
        public Property(bool notifySameValue)
        {
            _notifySameValue = notifySameValue;
        }

        public Property(T value)
        {
            _value = value;
        }

        internal override Type ValueType
        {
            get { return typeof(T); }
        }

        public T GetValue()
        {
            return _value;
        }

        public void SetValue(T value)
        {
            if (!_notifySameValue && EqualityComparer<T>.Default.Equals(_value, value))
            {
                return;
            }
            _value = value;
            RaiseChange();
        }

        internal override object GetObjectValue()
        {
            return _value;
        }

        internal override void SetObjectValue(object value)
        {
            SetValue(value is T ? (T)value : default(T));
        }
    }

    public class VariableContext<T> : Property<T>
    {
        public VariableContext()
        {
        }

        public VariableContext(T value) : base(value)
        {
        }

        public T Value
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }
    }

    public abstract class Collection
    {
        private int _selectedIndex = -1;

        public event Action OnSelectionChange;

        internal event Action OnItemsChange;

        public abstract int ItemsCount { get; }

        public int LastIndex
        {
            get { return ItemsCount - 1; }
        }

        public bool HasItems
        {
            get { return ItemsCount > 0; }
        }

        public bool HasSelection
        {
            get { return _selectedIndex >= 0 && _selectedIndex < ItemsCount; }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { SelectItem(value); }
        }

        public abstract Context GetBaseItem(int index);

        // -1 (or any index out of range) clears the selection.
        public void SelectItem(int index)
        {
            if (index < 0 || index >= ItemsCount)
            {
                index = -1;
            }
            if (index == _selectedIndex)
            {
                return;
            }
            _selectedIndex = index;
            if (OnSelectionChange != null)
            {
                OnSelectionChange();
            }
        }

        protected void SetSelectedQuietly(int index)
        {
            _selectedIndex = index;
        }

        protected void ItemsChanged()
        {
            if (_selectedIndex >= ItemsCount)
            {
                SelectItem(-1);
            }
            if (OnItemsChange != null)
            {
                OnItemsChange();
            }
        }
    }

    public class Collection<T> : Collection, IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly bool _selectFirstAdded;

        public Collection()
        {
        }

        // true: the first item added to an empty selection gets selected.
        public Collection(bool selectFirstAdded)
        {
            _selectFirstAdded = selectFirstAdded;
        }

        public override int ItemsCount
        {
            get { return _items.Count; }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public IEnumerable<T> Items
        {
            get { return _items; }
        }

        public T SelectedItem
        {
            get { return HasSelection ? _items[SelectedIndex] : default(T); }
            set { SelectItem(_items.IndexOf(value)); }
        }

        public T GetItem(int index)
        {
            return _items[index];
        }

        public override Context GetBaseItem(int index)
        {
            return _items[index] as Context;
        }

        public int IndexOf(T item)
        {
            return _items.IndexOf(item);
        }

        public void Add(T item)
        {
            _items.Add(item);
            ItemsChanged();
            if (_selectFirstAdded && !HasSelection)
            {
                SelectItem(_items.Count - 1);
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        // Removes the item at index; the selection follows its item.
        public void Remove(int index)
        {
            var selected = SelectedIndex;
            _items.RemoveAt(index);
            if (selected > index)
            {
                SetSelectedQuietly(selected - 1);
            }
            else if (selected == index)
            {
                SelectItem(-1);
            }
            ItemsChanged();
        }

        public void Clear()
        {
            _items.Clear();
            ItemsChanged();
        }

        // The selected item stays selected at its new place.
        public void Sort(IComparer<T> comparer)
        {
            var selected = SelectedItem;
            var hadSelection = HasSelection;
            _items.Sort(comparer);
            ItemsChanged();
            if (hadSelection)
            {
                SelectItem(_items.IndexOf(selected));
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}

namespace Fencing
{
    // The same mark for the game's Fencing files that don't import UiData.
    [AttributeUsage(AttributeTargets.Method)]
    public class BindableMethodAttribute : UiData.BindableMethodAttribute
    {
    }
}
