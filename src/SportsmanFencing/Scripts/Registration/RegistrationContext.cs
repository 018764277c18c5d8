/*
 * Bindable view model for registration. It holds the entered name, a numeric gender value, a
 * platform flag and a collection of CountryContext entries to choose from. Model is fixed in the
 * constructor, so bound methods resolve on the object passed in.
 */
using UiData;

namespace Fencing
{
    public class RegistrationContext : Context, IModelReference
    {
        public RegistrationContext(object model)
        {
            Model = model;
        }

        public object Model { get; private set; }
        
        private readonly Property<string> _privateNameProperty = new Property<string>(false);

        private readonly Property<int> _privateGenderProperty = new Property<int>(false);

        private readonly Property<bool> _privateIsAndroidProperty = new Property<bool>(false);
        
        /// <summary>
        /// Holds CountryContext entries, each with a name and an id, for binding to a list.
        /// </summary>
        private readonly Collection<CountryContext> _privateCountries = new Collection<CountryContext>(false);

        public Property<string> NameProperty
        {
            get { return _privateNameProperty; }
        }

        public string Name
        {
            get { return NameProperty.GetValue(); }
            set { NameProperty.SetValue(value); }
        }
        
        public Property<int> GenderProperty
        {
            get { return _privateGenderProperty; }
        }
        
        public int Gender
        {
            get { return GenderProperty.GetValue(); }
            set { GenderProperty.SetValue(value); }
        }
        
        public Property<bool> IsAndroidProperty
        {
            get { return _privateIsAndroidProperty; }
        }
        
        public bool IsAndroid
        {
            get { return IsAndroidProperty.GetValue(); }
            set { IsAndroidProperty.SetValue(value); }
        }
        
        public Collection<CountryContext> Countries
        {
            get { return _privateCountries; }
        }
    }
}
