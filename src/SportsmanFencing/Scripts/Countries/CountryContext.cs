/*
 * Bindable entry for one country in a list. It holds a display name and an id as Property objects,
 * with typed accessors that read and write through them. RegistrationContext keeps these entries
 * in its Countries collection.
 */
using UiData;

namespace Fencing
{
    public class CountryContext : Context
    {
        private readonly Property<string> _privateNameProperty = new Property<string>(false);

        private readonly Property<string> _privateIdProperty = new Property<string>(false);
        
        public Property<string> NameProperty
        {
            get { return _privateNameProperty; }
        }
        
        public string Name
        {
            get { return NameProperty.GetValue(); }
            set { NameProperty.SetValue(value); }
        }
        
        public Property<string> IdProperty
        {
            get { return _privateIdProperty; }
        }
        
        public string Id
        {
            get { return IdProperty.GetValue(); }
            set { IdProperty.SetValue(value); }
        }
    }
}
