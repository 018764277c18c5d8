/*
 * Adds the tower popup's bindable state to MessageBoxContext: the button type as an int, the
 * background type name as a string, and an expert-mode flag. Each plain property reads and writes
 * its Property object, so UI bound to that Property sees every change.
 */
using UiData;

namespace Fencing
{
    public class MessageBoxTowerEventContext : MessageBoxContext
    {
        /// <summary>
        /// Readonly and exposed only through getters, so the bound Property objects can't be
        /// replaced; IsOpenExpertModeProperty is a public field instead.
        /// </summary>
        private readonly Property<int> _privateButtonTypeProperty = new Property<int>();
        
        private readonly Property<string> _privateBackgroundTypeProperty = new Property<string>();
        
        public Property<bool> IsOpenExpertModeProperty = new Property<bool>();

        public MessageBoxTowerEventContext(object model) : base(model)
        {
        }

        public Property<int> ButtonTypeProperty
        {
            get { return _privateButtonTypeProperty; }
        }

        public int ButtonType
        {
            get { return ButtonTypeProperty.GetValue(); }
            set { ButtonTypeProperty.SetValue(value); }
        }

        public Property<string> BackgroundTypeProperty
        {
            get { return _privateBackgroundTypeProperty; }
        }

        public string BackgroundType
        {
            get { return BackgroundTypeProperty.GetValue(); }
            set { BackgroundTypeProperty.SetValue(value); }
        }

        public bool IsOpenExpertMode
        {
            get { return IsOpenExpertModeProperty.GetValue(); }
            set { IsOpenExpertModeProperty.SetValue(value); }
        }
    }
}
