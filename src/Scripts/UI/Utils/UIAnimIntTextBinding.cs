/*
 * Animates a bound integer into a text label. When the bound int changes, OnChange records a new
 * target and the gap to it. Each frame, Update moves a float counter toward that target and writes
 * the truncated value to the label and to OnValueChange, using a format string that is localized
 * again on every locale change. Bind subscribes to the property and locale events, and it takes
 * the starting value from the property only on the first bind. A looping sound plays while the
 * number rises, and a short scale pulse marks arrival.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using PestelLib.Localization;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;

namespace UiData
{
    [AddComponentMenu("NData/Animated Int Binding")]
    public class UIAnimIntTextBinding : UIBinding, Fencing.ITextChanger
    {
        /// <summary>
        /// Percent sets a per-second rate that is a fraction of the gap measured when the target
        /// was set, so a change takes about the same time at any size: a gap of 100 at 0.2 moves 20
        /// per second, about 5 seconds. Speed moves a fixed number of units per second.
        /// </summary>
        private enum AnimationTimeSeting
        {
            Percent = 1,
            Speed = 2
        }

        [HideInInspector]
        public delegate void OnValueChangeDelegate(string newValue);

        public string Format = "{0}";
        public bool Localize;
        public bool IsResetOnDisable;
        /// <summary>
        /// _speed and _downSpeed are read only in Speed mode, and the two percentages only in
        /// Percent mode.
        /// </summary>
        public float _speed = 50;
        public float _increasePercentage = 0.2f;
        public float _downSpeed = 50;
        public float _decreasePercentage = 0.2f;
        public bool ResetOnNewValue;
        public bool InstantSetToZero;
        public bool time;
        public string Sound; 
        
        [SerializeField]
        private AnimationTimeSeting _animationTimeSeting = AnimationTimeSeting.Percent;
        
        [HideInInspector]
        public event OnValueChangeDelegate OnValueChange;

        /// <summary>
        /// FillTextProperties fills this map keyed by value type, and GetRawValue reads its int
        /// entry.
        /// </summary>
        private readonly Dictionary<Type, Property> _properties = new Dictionary<Type, Property>();

        private bool _ignoreChanges;

        private UnityEngine.UI.Text _UiLabelReceiver;

        /// <summary>
        /// The signed gap (target minus current) taken when the target last changed; it stays fixed
        /// during the animation as the basis for the Percent rate.
        /// </summary>
        private float _accrual;

        /// <summary>
        /// Kept as a float so small per-frame steps add up; only its truncated int is shown.
        /// </summary>
        private float _currentValue;
        
        private int _targetValue;

        [NonSerialized]
        private float _currentSpeed;

        private string _localizedValue;

        /// <summary>
        /// Set on the first Bind so later rebinds keep the counter where it was instead of
        /// re-reading the property.
        /// </summary>
        private bool _inited;

        /// <summary>
        /// Tracks whether Sound is playing, so it starts once per rise and is stopped only once.
        /// </summary>
        private bool _soundSarted;
        
        [DependencyAttribute]
        private LocalizationData _localization;

        public event Action EventTextChange;
        
        /// <summary>
        /// BuildUp fills the [Dependency] fields such as _localization. The cached Text may be
        /// null, and then ApplyNewValue writes nothing.
        /// </summary>
        public override void Awake() {
            base.Awake();
            UnityDI.ContainerHolder.Container.BuildUp(this);
            _UiLabelReceiver = gameObject.GetComponent<UnityEngine.UI.Text>();
        }
        
        /// <summary>
        /// With IsResetOnDisable, the counter snaps to its target so a re-enabled label does not
        /// resume mid-animation, and the sound is stopped because Update no longer runs to stop it.
        /// </summary>
        void OnDisable()
        {
            if (!IsResetOnDisable)
                return;
            if ((int)_currentValue != _targetValue) {
                _currentValue = _targetValue;
                UpdateReceiver();
            }

            if (!string.IsNullOrEmpty(Sound) && _soundSarted)
            {
                MasterAudio.StopAllOfSound(Sound);
                _soundSarted = false;
            }
        }

        /// <summary>
        /// Clears the map after unsubscribing, so the next Bind refills it without adding the
        /// handlers twice.
        /// </summary>
        protected override void Unbind() {
            base.Unbind();
            if (_localization != null)
            {
                _localization.OnChangeLocale -= OnChangeLocale;
            }
            foreach (var val in _properties) {
                val.Value.OnChange -= OnChange;
            }
            _properties.Clear();
        }

        /// <summary>
        /// OnChangeLocale must run before UpdateReceiver, because GetValue formats with
        /// _localizedValue. The target is set equal to the current value, so nothing animates until
        /// the property next changes.
        /// </summary>
        protected override void Bind() {

            base.Bind();

            if (_localization != null)
            {
                _localization.OnChangeLocale += OnChangeLocale;    
            }

            FillTextProperties(_properties, Path);

            foreach (var val in _properties)
            {
                val.Value.OnChange += OnChange;
            }

            if (!_inited) {
                _currentValue = GetRawValue();
                _inited = true;
            }
            _targetValue = (int)_currentValue;
            OnChangeLocale();
            UpdateReceiver();
        }

        public void SetValue(string newValue) {
            SetTextValue(_properties, newValue);
        }
        

        #region value

        /// <summary>
        /// Returns 0 when no property is bound.
        /// </summary>
        protected virtual int GetRawValue() {
            if (_properties.Count == 0)
            {
                return 0;
            }
            return ((Property<int>)_properties[typeof(int)]).GetValue();
        }

        private string GetValueLocalized(string format, object rawValue)
        {
            return string.Format(format, rawValue);
        }

        private void OnChangeLocale()
        {
            _localizedValue = UIUtils.LocalizeFormat(Format, _localization);
        }

        protected virtual string GetValue() {
            // Truncates rather than rounds: 41.8 shows as 41.
            return GetValueLocalized(_localizedValue, (int)_currentValue);
        }

        /// <summary>
        /// Example: at current 10 with a new value of 50, _accrual becomes 40, and in Percent mode
        /// at 0.2 the counter rises 8 per second. ResetOnNewValue restarts from 0, so the gap
        /// becomes the whole target.
        /// </summary>
        protected override void OnChange() {
            base.OnChange();
            if (_ignoreChanges)
                return;
            _targetValue = GetRawValue();
            // A zero target is shown at once; the gap then computes to 0.
            if (_targetValue == 0 && InstantSetToZero)
            {
                _currentValue = _targetValue;
                UpdateReceiver();
            }

            if (ResetOnNewValue)
            {
                _currentValue = 0;
            }
            
            _accrual = _targetValue - _currentValue;
        }

        protected virtual void ApplyNewValue(string newValue) {
            if (_UiLabelReceiver != null)
            {
                _UiLabelReceiver.text = newValue;
            }
        }
            
        private void UpdateReceiver() {
            var val = GetValue();
            if (OnValueChange != null) 
                OnValueChange(val);
            
            ApplyNewValue(val);
        }

        /// <summary>
        /// Scales the label up to 1.1 over 0.15 s and back to 1, then stops the rise sound.
        /// </summary>
        private void AnimValueReached()
        {
            transform.DOScale(new Vector3(1.1f, 1.1f, 1), 0.15f).OnComplete(() =>
            {
                transform.DOScale(Vector3.one, 0.15f);
            });

            if (!string.IsNullOrEmpty(Sound) && _soundSarted)
            {
                MasterAudio.StopAllOfSound(Sound);
                _soundSarted = false;
            }
        }

        void Update()
        {
            // Runs only while the truncated counter differs from the target, so it stops once the
            // counter is clamped onto the target.
            if ((int)_currentValue != _targetValue)
            {
                if (_currentValue < _targetValue)
                {
                    if (!string.IsNullOrEmpty(Sound) && !_soundSarted)
                    {
                        MasterAudio.PlaySound(Sound);
                        _soundSarted = true;
                    }

                    float accr = 0f;
                    switch (_animationTimeSeting)
                    {
                            case AnimationTimeSeting.Percent:
                                accr = _increasePercentage * _accrual;
                                break;
                            case AnimationTimeSeting.Speed:
                                accr = _speed;
                                break;
                    }
                    
                    // Multiplying by deltaTime makes the rate per second rather than per frame.
                    _currentValue += accr * Time.deltaTime;

                    if (_currentValue >= _targetValue)
                    {
                        // Clamps any overshoot so the last frame shows exactly the target.
                        _currentValue = _targetValue;
                        AnimValueReached();
                    }
                }
                else
                {
                    // This branch runs for every decrease, so InstantSetToZero snaps any drop, not
                    // only a drop to zero.
                    if (InstantSetToZero)
                    {
                        _currentValue = _targetValue;
                        if (!string.IsNullOrEmpty(Sound) && _soundSarted)
                        {
                            MasterAudio.StopAllOfSound(Sound);
                            _soundSarted = false;
                        }
                        if (EventTextChange != null)
                        {
                            EventTextChange();
                        }
                        UpdateReceiver();
                        return;
                    }
                    else
                    {
                        float accr = 0f;
                        switch (_animationTimeSeting)
                        {
                            case AnimationTimeSeting.Percent:
                                // Abs is needed because the gap is negative when the value falls.
                                accr = _decreasePercentage * Mathf.Abs(_accrual);
                                break;
                            case AnimationTimeSeting.Speed:
                                accr = _downSpeed;
                                break;
                        }
                        
                        _currentValue -= accr * Time.deltaTime;
                        if (_currentValue <= _targetValue)
                        {
                            _currentValue = _targetValue;
                            AnimValueReached();
                        }
                    }
                }

                // Fires on every animated frame, before the label is refreshed.
                if (EventTextChange != null)
                {
                    EventTextChange();
                }

                UpdateReceiver();
            }
        }
        #endregion
    }
}
