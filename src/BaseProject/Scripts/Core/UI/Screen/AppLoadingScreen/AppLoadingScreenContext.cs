/*
 * Holds one bindable State string for the app loading screen. The State accessors read and write
 * the same Property that StateProperty returns.
 */
using UiData;

namespace Fencing
{
    public class AppLoadingScreenContext : Context
    {
        private readonly Property<string> _privateStateProperty = new Property<string>();
        public AppLoadingScreenContext()
        {
        }
        public Property<string> StateProperty
        {
            get { return _privateStateProperty; }
        }
        public string State
        {
            get { return StateProperty.GetValue(); }
            set { StateProperty.SetValue(value); }
        }
    }
}
