// Stand-in for the maker's UiData (data binding): the bindings the game's UI derives from or uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace UiData
{
    // Shows its property's value as the text of the Text on its object.
    public class UITextBinding : UIPropertyBinding
    {
        [SerializeField] protected bool _typewriterEffect;
        [SerializeField] protected float _delay;
        protected bool _isApplying;
        protected Text _uiLabelReceiver;

        public bool IsAnimated
        {
            get { return _isApplying; }
        }

        public override void Awake()
        {
            base.Awake();
            _uiLabelReceiver = GetComponent<Text>();
        }

        protected override void OnChange()
        {
            base.OnChange();
            ApplyNewValue(GetValue());
        }

        protected virtual string GetValue()
        {
            return Text(Value);
        }

        protected virtual void ApplyNewValue(string newValue)
        {
            DoApplyNewValue(newValue);
        }

        protected void DoApplyNewValue(string newValue)
        {
            if (_uiLabelReceiver != null)
            {
                _uiLabelReceiver.text = newValue;
            }
        }

        // Ends a running text animation at once, showing the value.
        public void Skip()
        {
            _isApplying = false;
            DoApplyNewValue(GetValue());
        }
    }

    // Applies its property's value as a bool (non-zero numbers and non-empty strings count as true).
    public class UIBooleanBinding : UIPropertyBinding
    {
        protected override void OnChange()
        {
            base.OnChange();
            if (HasProperty)
            {
                ApplyNewValue(ToBool(Value));
            }
        }

        protected virtual void ApplyNewValue(bool newValue)
        {
        }

        // A binding inside a list item has nothing more to tell its list here.
        protected void CheckListItem()
        {
        }

        private static bool ToBool(object value)
        {
            if (value == null)
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            var text = value as string;
            if (text != null)
            {
                return text.Length > 0;
            }
            try
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
            }
            catch (Exception)
            {
                return true;
            }
        }
    }

    // Sets the Slider on its object to its property's value.
    public class UISliderBinding : UIPropertyBinding
    {
        protected Slider _UiSliderReceiver;

        public override void Awake()
        {
            base.Awake();
            _UiSliderReceiver = GetComponent<Slider>();
        }

        protected override void OnChange()
        {
            base.OnChange();
            if (HasProperty)
            {
                var value = Value;
                SetValue(value == null ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
        }

        protected virtual void SetValue(double val)
        {
            if (_UiSliderReceiver != null)
            {
                _UiSliderReceiver.value = (float)val;
            }
        }
    }

    // Colors the Graphic on its object with its property's value (a Color or a hex string).
    public class UIColorBinding : UIPropertyBinding
    {
        protected override void OnChange()
        {
            base.OnChange();
            var graphic = GetComponent<Graphic>();
            var value = Value;
            Color color;
            if (value is Color)
            {
                color = (Color)value;
            }
            else if (!HexToColor(value as string, out color))
            {
                return;
            }
            if (graphic != null)
            {
                graphic.color = color;
            }
        }

        // "#RRGGBB", "RRGGBB" or with alpha "RRGGBBAA".
        public static bool HexToColor(string hex, out Color color)
        {
            color = Color.white;
            if (string.IsNullOrEmpty(hex))
            {
                return false;
            }
            hex = hex.TrimStart('#');
            uint raw;
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out raw))
            {
                return false;
            }
            if (hex.Length == 6)
            {
                raw = (raw << 8) | 0xFF;
            }
            color = new Color(((raw >> 24) & 0xFF) / 255f, ((raw >> 16) & 0xFF) / 255f, ((raw >> 8) & 0xFF) / 255f, (raw & 0xFF) / 255f);
            return true;
        }
    }

    // Calls the bindable method named by its Path when the Button on its object is clicked.
    public class UICommandBinding : UIBinding
    {
        public override void Awake()
        {
            base.Awake();
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(Execute);
            }
        }

        private void Execute()
        {
            var context = GetContext(Path);
            var data = context == null ? null : context.DataObject;
            var method = data == null ? null : PathResolver.FindMethod(data, Path);
            if (method == null)
            {
                Debug.LogWarning("UICommandBinding: no method for path " + Path);
                return;
            }
            method();
            UICommandEventDispatcher.Raise(this);
        }
    }

    public static class UICommandEventDispatcher
    {
        public static event Action<UICommandBinding> OnCommandExecuted;

        internal static void Raise(UICommandBinding binding)
        {
            if (OnCommandExecuted != null)
            {
                OnCommandExecuted(binding);
            }
        }
    }

    // Makes one child object per item of the collection at Path, each with its item as context.
    public class UIItemsSourceBinding : UIBinding
    {
        [SerializeField] private GameObject _itemTemplate;

        protected Collection _collection;
        private readonly List<GameObject> _items = new List<GameObject>();

        protected override void Bind()
        {
            base.Bind();
            var context = GetContext(Path);
            var data = context == null ? null : context.DataObject;
            _collection = data == null ? null : PathResolver.Resolve(data, Path) as Collection;
            if (_collection != null)
            {
                _collection.OnItemsChange += MakeItems;
                _collection.OnSelectionChange += OnCollectionSelectionChange;
                MakeItems();
            }
        }

        protected override void Unbind()
        {
            base.Unbind();
            if (_collection != null)
            {
                _collection.OnItemsChange -= MakeItems;
                _collection.OnSelectionChange -= OnCollectionSelectionChange;
                _collection = null;
            }
            OnItemsClear();
        }

        private void MakeItems()
        {
            OnItemsClear();
            for (var i = 0; i < _collection.ItemsCount; i++)
            {
                SetContextOnPosition(i, _collection.GetBaseItem(i));
            }
        }

        protected virtual void OnItemsClear()
        {
            foreach (var item in _items)
            {
                if (item != null)
                {
                    Destroy(item);
                }
            }
            _items.Clear();
        }

        // The item object at position (made when missing) gets context as its own.
        protected GameObject SetContextOnPosition(int position, Context context)
        {
            while (_items.Count <= position)
            {
                var made = _itemTemplate != null ? Instantiate(_itemTemplate, transform, false) : Placeholder.CreateObject("Item");
                made.transform.SetParent(transform, false);
                made.SetActive(true);
                _items.Add(made);
            }
            var item = _items[position];
            var root = item.GetComponent<UIRootContext>();
            if (root == null)
            {
                root = item.AddComponent<UIRootContext>();
            }
            root.SetContext(context);
            return item;
        }

        public virtual void OnSelectionChange(GameObject selectedObject)
        {
            var index = _items.IndexOf(selectedObject);
            if (_collection != null && index >= 0)
            {
                _collection.SelectItem(index);
            }
        }

        protected virtual void OnCollectionSelectionChange()
        {
        }
    }
}

namespace NData
{
    // A number given in the editor (x) to layout code.
    public class VectorProvider : MonoBehaviour
    {
        public float x;
    }
}
