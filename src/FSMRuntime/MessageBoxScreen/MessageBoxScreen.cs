/*
 * Shows modal message windows through the Gui service. The static Show helpers resolve Gui from
 * the container, open a prefab as a window and often call Setup, which fills a MessageBoxContext
 * view model with localized caption, description and button labels. Button presses and background
 * taps hide the window only when auto-hide is on, then run the stored callbacks. Auto-hide can be
 * held off by animation events while the Animation plays, or flipped after a timer. Disabling the
 * object raises OnHide.
 */
namespace Fencing
{
    using System;
    using System.Collections;
    using DarkTonic.MasterAudio;
    using PestelLib.Localization;
    using PestelLib.SharedLogic.Defs;
    using PestelLib.UI;
    using UiData;
    using UnityDI;
    using UnityEngine;
    using UnityEngine.Assertions;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    ///     Простейший класс экрана с сообщением
    ///     Его показ реализован через GUI. В сцену не добавлен.
    /// </summary>
    public class MessageBoxScreen:MonoBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// Injected by ContainerHolder.Container.BuildUp, which Setup calls before it uses
        /// Localization.
        /// </summary>
        [Dependency]
        protected Gui Gui;

        [Dependency]
        protected LocalizationData Localization;

        /// <summary>
        /// Name of a MasterAudio sound played shortly after each enable; an empty value plays
        /// nothing.
        /// </summary>
        [SerializeField]
        private string _enableSound;

        /// <summary>
        /// Optional animated texts; a tap first finishes their animation through
        /// TrySkipTextAnimation.
        /// </summary>
        [SerializeField]
        private UITextBinding _animatedText;

        [SerializeField]
        private UITextBinding _animatedCaptionText;

        /// <summary>
        /// Starts as an empty handler, so OnDisable can raise it with no subscribers.
        /// </summary>
        public event Action<MessageBoxScreen> OnHide = t => { };
        
        /// <summary>
        /// Setup may replace these callbacks with null, which is why OnPressA and OnPressB check
        /// before calling them.
        /// </summary>
        private Action _onPressA = () => { };
        
        private Action _onPressB = () => { };
        
        /// <summary>
        /// When null, OnPointerDown ignores taps entirely. Show leaves it null unless the caller
        /// passes tapAnywhereAction.
        /// </summary>
        protected Action _onTapAnywhere = () => { };

        private Animation _animation;

        /// <summary>
        /// Bound to the UI through UIRootContext in Awake; subclasses put their own context type
        /// here in CreateContext.
        /// </summary>
        protected MessageBoxContext viewModel;

        private bool _isAutoHide;
        /// <summary>
        /// Set and cleared by animation events; it only counts while the Animation is playing.
        /// </summary>
        private bool _isHideBlockedByAnim;

        public virtual bool CanBeCancelled {get { return false; }}

        /// <summary>
        /// True only when the flag is set and no animation block is active. For example, with the
        /// flag on and the block set, this reads false while the clip plays and true again once the
        /// clip stops, even if the unblock event never fired.
        /// </summary>
        public bool IsAutoHide 
        {
            get { return _isAutoHide && !IsHideBlockedByAnim; }
            set { _isAutoHide = value; }
        }

        public bool IsHideBlockedByAnim 
        {
            get { return _animation != null && _animation.isPlaying && _isHideBlockedByAnim; }
        }

        /// <summary>
        /// CreateContext is virtual and runs before SetContext, so a subclass's context is the one
        /// that gets bound.
        /// </summary>
        protected virtual void Awake()
        {
            IsAutoHide = true;
            CreateContext();
            GetComponent<UIRootContext>().SetContext(viewModel);
             
            _animation = GetComponent<Animation>();
             
            // If the auto-playing clip has a block event anywhere in it, the block is applied now
            // rather than when playback reaches that event. This stops an early tap from hiding
            // the window.
            if (_animation != null && _animation.playAutomatically)
            {
                var clip = _animation.clip;

                foreach (var evt in clip.events)
                    if (evt.functionName == "OnAnimEventBlockAutoHide")
                        OnAnimEventBlockAutoHide();
            }
        }

        protected virtual void OnEnable()
        {
            StartCoroutine("PlaySound");
        }
        
        private IEnumerator PlaySound()
        {
            // Waiting until the end of the frame and then checking activeSelf means a box disabled
            // in the same frame stays silent.
            yield return new WaitForEndOfFrame();
            
            if (!String.IsNullOrEmpty(_enableSound) && gameObject.activeSelf)
            {
                MasterAudio.PlaySound(_enableSound);
            }
        }

        protected virtual void Start(){}
        
        protected virtual void OnDestroy(){}

        /// <summary>
        /// Any deactivation raises OnHide, whether it comes from Gui.Hide, Gui.Close or anything
        /// else.
        /// </summary>
        protected void OnDisable()
        {
            OnHide(this);
        }

        protected virtual void CreateContext()
        {
            viewModel = new MessageBoxContext(this);
        }
        
        /// <summary>
        /// Each label goes through Localization.Get as a key. The callbacks replace earlier ones,
        /// including with null.
        /// </summary>
        public void Setup(string caption, string description, string buttonALabel, string buttonBLabel,
            Action buttonAAction, Action buttonBAction, Action tapAnywhereAction = null)
        {
            ContainerHolder.Container.BuildUp(this);
            viewModel.Caption = Localization.Get(caption);
            viewModel.Description = Localization.Get(description);
            viewModel.ButtonA = Localization.Get(buttonALabel);
            viewModel.ButtonB = Localization.Get(buttonBLabel);

            _onPressA = buttonAAction;
            _onPressB = buttonBAction;
            _onTapAnywhere = tapAnywhereAction;
        }

        /// <summary>
        /// The localized text needs {0}-style placeholders that match the parameters, or
        /// string.Format throws.
        /// </summary>
        public void SetComplexCaption(string caption, params object[] parameters)
        {
            viewModel.Caption = string.Format(Localization.Get(caption), parameters);
        }
        
        public void SetComplexDescription(string caption, params object[] parameters)
        {
            viewModel.Description = string.Format(Localization.Get(caption), parameters);
        }

        public virtual void OnAnimEventBlockAutoHide()
        {
            _isHideBlockedByAnim = true;
        }

        public virtual void OnAnimEventUnblockAutoHide()
        {
            _isHideBlockedByAnim = false;
        }
        
        /// <summary>
        /// With a positive delay, the flag flips after that many unscaled seconds. For example,
        /// SetAutoHide(false, 2) keeps the box up for 2 seconds and then turns auto-hide on.
        /// </summary>
        public void SetAutoHide(bool isAutoHide, float delayToInvert = 0)
        {
            IsAutoHide = isAutoHide;

            if (delayToInvert > 0)
            {
                StartCoroutine(InvertAutoHideDelay(delayToInvert));
            }
        }

        private IEnumerator InvertAutoHideDelay(float delay)
        {
            // Counts down in unscaled time, so it still runs while Time.timeScale is 0.
            var timer = delay;

            while (timer > 0)
            {
                timer -= Time.unscaledDeltaTime;
                yield return null;
            }
            
            // Reads the getter, which is false during an animation block, so in that case the
            // stored flag ends up true.
            IsAutoHide = !IsAutoHide;
        }

        /// <summary>
        /// Opens the prefab without calling Setup; SetAsLastSibling draws it above sibling windows.
        /// </summary>
        public static MessageBoxScreen Show(string prefab = "MessageBoxScreen")
        {
            var msgBox = ContainerHolder.Container.Resolve<Gui>().Show<MessageBoxScreen>(prefab, GuiScreenType.Window, false);
            msgBox.transform.SetAsLastSibling();
            return msgBox;
        }

        public static MessageBoxScreen ShowExit(string prefab = "ExitGameScreen")
        {
            var msgBox = ContainerHolder.Container.Resolve<Gui>().Show<MessageBoxScreen>(prefab, GuiScreenType.Window, false);
            msgBox.transform.SetAsLastSibling();
            return msgBox;
        }

        public static MessageBoxEventScreen ShowSetCoachHit()
        {
            var msgBox = ContainerHolder.Container.Resolve<Gui>().Show<MessageBoxEventScreen>("MessageBoxEventScreen", GuiScreenType.Window, false);
            return msgBox;
        }
        
        public static void ShowMessageEvent(MessageEventDef messageEventDef, Action tapAction = null, float forceDalay = 0)
        {
            var msgBox = ContainerHolder.Container.Resolve<Gui>().Show<MessageBoxEventScreen>("MessageBoxEventScreen", GuiScreenType.Window, false);
            
            //Когда зафорсили задержку, то показываем без авто скрытия
            if(forceDalay > 0)
                msgBox.SetAutoHide(false, forceDalay);
            
            // An empty callback is substituted so SetMessageEvent always receives a non-null
            // action.
            if (tapAction == null)
            {
                tapAction = () => { }; 
            }
            
            msgBox.SetMessageEvent(messageEventDef, tapAction);
        }

        public static MessageBoxEventScreen ShowMessageEventNotification(MessageEventDef messageEventDef)
        {
            var msgBox = ContainerHolder.Container.Resolve<Gui>().Show<MessageBoxEventScreen>("MessageBoxEventScreen", GuiScreenType.Window, false);

            return msgBox;
        }
        
        /// <summary>
        /// Auto-hide is off, so presses run their callbacks but leave the window open.
        /// </summary>
        public static MessageBoxScreen ShowError(string prefab = "MessageBoxScreen")
        {
            var msgBox = Show(prefab);
            msgBox.IsAutoHide = false;
            return msgBox;
        }

        public static MessageBoxScreen Show(string caption, string description, string buttonALabel = null, string buttonBLabel = null,
            Action buttonAAction = null, Action buttonBAction = null, Action tapAnywhereAction = null, string prefab = "MessageBoxScreen")
        {
            // Only the default prefab is swapped: a localized description of 81 or more characters
            // selects "MessageBoxScreenBig". A custom prefab name is used as given.
            if (prefab == "MessageBoxScreen" 
                && ContainerHolder.Container.Resolve<LocalizationData>().Get(description).Length > 80)
            {
                prefab = "MessageBoxScreenBig";
            }
            
            var msgBox = ContainerHolder.Container.Resolve<Gui>().Show<MessageBoxScreen>(prefab, GuiScreenType.Window, false);
            msgBox.Setup(caption, description, buttonALabel, buttonBLabel, buttonAAction, buttonBAction,
                tapAnywhereAction);
            return msgBox;
        }
        
         public static MessageBoxScreen ShowMkTowerEvent(ButtonType buttonType, BackgroundType backgroundType)
        {
            var msgBox = ContainerHolder.Container.Resolve<Gui>().Show<MessageBoxTowerEvent>("MessageBoxTowerEvent", GuiScreenType.Window, false);
            msgBox.FillContext(buttonType, backgroundType);
            
            return msgBox;
        }
        
        public static MessageBoxScreen ShowCoachHit(string caption, string description, Action tapAnywhereAction, string prefab = "MessageBoxEventScreen")
        {
            var msgBox = ContainerHolder.Container.Resolve<Gui>().Show<MessageBoxEventScreen>(prefab, GuiScreenType.Window, false);
            msgBox.SetCoachHit(description, caption, tapAnywhereAction);
            msgBox.GetViewModel.IsFencer = false;
            return msgBox;
        }
        
        public static MessageBoxScreen ShowManager(string caption, string description, Action tap, string prefab = "MessageBoxEventScreen")
        {
            var msgBox = ContainerHolder.Container.Resolve<Gui>().Show<MessageBoxEventScreen>(prefab, GuiScreenType.Window, false);
            msgBox.SetManager(caption, description, tap);
            return msgBox;
        }

        public static MessageBoxScreen ShowError(string caption, string description, string buttonALabel = null, string buttonBLabel = null, Action buttonAAction = null, Action buttonBAction = null, Action tapAnywhereAction = null, string prefab = "MessageBoxScreen")
        {
            var msgBox = Show(caption, description, buttonALabel, buttonBLabel, buttonAAction, buttonBAction, tapAnywhereAction, prefab);
            msgBox.IsAutoHide = false;
            return msgBox;
        }
        
        /// <summary>
        /// Opens the default prefab, then fills it with one of two fixed sets of localization keys
        /// and callbacks, chosen by success.
        /// </summary>
        public static MessageBoxScreen ShowPurchaseConform(bool success, Action buttonAActionSuccess, Action buttonBActionSuccess, Action buttonAActionFail, Action buttonBActionFail = null, Action tapAnyWhereAction=null, string prefab = "MessageBoxScreen")
        {
            var _gui = ContainerHolder.Container.Resolve<Gui>();
            var msgBox = Show("MessageBoxScreen");
            if (tapAnyWhereAction == null)
            {
                // The default tap handler hides this same box through the captured msgBox.
                tapAnyWhereAction = () =>
                {
                    _gui.Hide(msgBox.gameObject);
                };
            }
            
            if (success)
            {
                msgBox.Setup("conform_buy_caps", "conform_question", "conform_cpas", "cancel_caps",
                    buttonAActionSuccess, buttonBActionSuccess, tapAnyWhereAction);
            }
            else
            {
                msgBox.Setup("warning", "shop_lake_money", "to_shop", "cancel_caps",
                    buttonAActionFail, buttonBActionFail, tapAnyWhereAction);
            }

            // Turns auto-hide on so the buttons close the window before running their callbacks.
            msgBox.IsAutoHide = true;
            return msgBox;
        }
        
        /// <summary>
        /// While text is animating, the first tap only finishes the animation and the next tap
        /// acts. Nothing happens during an animation block or when no tap callback is set.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (_onTapAnywhere != null && !IsHideBlockedByAnim)
            {
                if (TrySkipTextAnimation())
                    return;
                
                if (IsAutoHide)
                    Gui.Hide(gameObject);
                
                _onTapAnywhere();
            }
        }

        /// <summary>
        /// Skips both texts and returns true if either one was still animating.
        /// </summary>
        protected bool TrySkipTextAnimation()
        {
            bool caption = _animatedCaptionText != null && _animatedCaptionText.IsAnimated;
            bool text = _animatedText != null && _animatedText.IsAnimated;

            if (caption)
                _animatedCaptionText.Skip();
            
            if (text)
                _animatedText.Skip();

            return caption || text;
        }

        /// <summary>
        /// Hides first and then runs the callback; with auto-hide off, the window stays open.
        /// </summary>
        [BindableMethod]
        public virtual void OnPressA()
        {
            if (IsAutoHide) 
                Gui.Hide(gameObject);
            
            if (_onPressA != null) 
                _onPressA();
            
        }
        
        [BindableMethod]
        public virtual void OnPressB()
        {
            if (IsAutoHide) 
                Gui.Hide(gameObject);
            
            if (_onPressB != null) 
                _onPressB();
        }
        
        /// <summary>
        /// Uses Gui.Close instead of Gui.Hide, runs no callback, and does nothing while auto-hide
        /// is off.
        /// </summary>
        [BindableMethod]
        public void Close()
        {
            if (IsAutoHide)
                Gui.Close(gameObject);
        }
    }
}
