/*
 * Tower-event version of the message box. It binds its own MessageBoxTowerEventContext, ignores
 * background taps and leaves only through the bound Continue method. It also defines the button
 * and background enums it displays.
 */
using PestelLib.Localization;

namespace Fencing
{
    using UnityDI;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    public class MessageBoxTowerEvent : MessageBoxScreen
    {
        [Dependency]
        LocalizationData _localizationData;
        
        private MessageBoxTowerEventContext _viewModel;
        
        protected override void Awake()
        {
            base.Awake();
            
            ContainerHolder.Container.BuildUp(this);
        }

        /// <summary>
        /// The empty override turns off tap-anywhere handling, so Continue is the only way out.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData){}

        protected override void CreateContext()
        {
            // Both fields get the same object, so the base class binds the context this class
            // fills.
            viewModel = _viewModel = new MessageBoxTowerEventContext(this);
        }

        public void FillContext(ButtonType buttonType, BackgroundType backgroundType)
        {
            // Stored as an int and a string for the bindings; only EndMode sets IsOpenExpertMode.
            _viewModel.ButtonType = (int)buttonType;
            _viewModel.BackgroundType = backgroundType.ToString();
            _viewModel.IsOpenExpertMode = backgroundType == BackgroundType.EndMode;
        }

        [BindableMethod]
        public void Continue()
        {
            // Follows the same order as the base tap handling, but the tap callback runs only when
            // auto-hide is on.
            if (IsHideBlockedByAnim)
            {
                return;
            }
                
            if (TrySkipTextAnimation())
            {
                return;
            }

            if (IsAutoHide)
            {
                Gui.Hide(this.gameObject);

                _onTapAnywhere?.Invoke();
            }
        }
    }


    public enum ButtonType
    {
        Tower = 1,
        Mk = 2,
        Next = 3,
        Close = 4,
    }
    
    public enum BackgroundType
    {
        Bronze = 1,
        Silver = 2,
        Gold = 3,
        Max = 4,
        Opened = 5,
        Closed = 6,
        Best = 7,
        EndMode = 8
    }
}
