// Stand-in for the Unity engine (UnityEngine.UI controls): Selectable, Button, InputField, Slider, Scrollbar, ScrollRect; values and events work, nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
        public Color disabledColor;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock block = new ColorBlock();
                block.normalColor = Color.white;
                block.disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.5f);
                return block;
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;

        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public bool IsInteractable()
        {
            return _interactable && enabled;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                _onClick.Invoke();
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string _text = "";

        public int characterLimit;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return _text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit)
                {
                    v = v.Substring(0, characterLimit);
                }
                if (v == _text)
                {
                    return;
                }
                _text = v;
                onValueChanged.Invoke(_text);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;
        private float _minValue;
        private float _maxValue = 1f;

        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();

        public virtual float value
        {
            get { return _value; }
            set { Set(value, true); }
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, _minValue, _maxValue);
            if (wholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (v == _value)
            {
                return;
            }
            _value = v;
            if (sendCallback)
            {
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float>
        {
        }

        private float _value;

        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == _value)
                {
                    return;
                }
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private Vector2 _normalizedPosition;

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set
            {
                Vector2 v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v == _normalizedPosition)
                {
                    return;
                }
                _normalizedPosition = v;
                if (horizontalScrollbar != null)
                {
                    horizontalScrollbar.value = v.x;
                }
                if (verticalScrollbar != null)
                {
                    verticalScrollbar.value = v.y;
                }
                onValueChanged.Invoke(v);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, _normalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { normalizedPosition = new Vector2(_normalizedPosition.x, value); }
        }
    }
}
