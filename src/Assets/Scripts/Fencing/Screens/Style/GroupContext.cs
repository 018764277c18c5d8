/*
 * Bindable view model for one style group. It holds the group's id, name and school, its style, an
 * optional locker and property context, a price and a roman-numeral label, and flags for owned,
 * unlocked, locked, new, unlock animation and particles. Each plain property passes through to a
 * Property or VariableContext field. Most backing fields are public for binders to reach. Style,
 * RomanValue, Price, Locked and Property keep theirs private, so only the plain accessor is
 * reachable for those.
 */
using S;
using UiData;
using UnityDI;

namespace Fencing
{
    public class GroupContext : Context
    {
        /// <summary>
        /// Id is a plain field with no Property behind it, unlike the other values in this class.
        /// </summary>
        public string Id;
        public Property<string> NameProperty { get; } = new Property<string>(false);

        public string Name
        {
            get => NameProperty.GetValue();
            set => NameProperty.SetValue(value);
        }

        private readonly Property<StyleContext> _privateStylesProperty = new Property<StyleContext>(false);
        public StyleContext Style
        {
            get => _privateStylesProperty.GetValue();
            set => _privateStylesProperty.SetValue(value);
        }

        /// <summary>
        /// Locker and Property are held in VariableContext objects that start as null, not in
        /// Property objects. LockerEzVariableContext is public, while PropertyEzVariableContext is
        /// private.
        /// </summary>
        public readonly VariableContext<LockerContext> LockerEzVariableContext = new VariableContext<LockerContext>(null);
        public LockerContext Locker
        {
            get => LockerEzVariableContext.Value;
            set => LockerEzVariableContext.Value = value;
        }

        public Property<bool> AnimUnlockProperty { get; } = new Property<bool>(false);

        public bool AnimUnlock
        {
            get => AnimUnlockProperty.GetValue();
            set => AnimUnlockProperty.SetValue(value);
        }

        public Property<bool> ParticlesUnlockProperty { get; } = new Property<bool>(false);

        public bool ParticlesUnlock
        {
            get => ParticlesUnlockProperty.GetValue();
            set => ParticlesUnlockProperty.SetValue(value);
        }

        public Property<bool> IsNewProperty { get; } = new Property<bool>(false);

        public bool IsNew
        {
            get => IsNewProperty.GetValue();
            set => IsNewProperty.SetValue(value);
        }

        public Property<StyleSchoolType> SchoolGroupProperty { get; } = new Property<StyleSchoolType>(false);

        public StyleSchoolType SchoolGroup
        {
            get => SchoolGroupProperty.GetValue();
            set => SchoolGroupProperty.SetValue(value);
        }

        /// <summary>
        /// SchoolGroup holds the enum value and SchoolGroupString holds a separate string, and
        /// setting one does not update the other.
        /// </summary>
        public Property<string> SchoolGroupStringProperty { get; } = new Property<string>(false);

        public string SchoolGroupString
        {
            get => SchoolGroupStringProperty.GetValue();
            set => SchoolGroupStringProperty.SetValue(value);
        }

        private readonly Property<string> _privateRomanValueProperty = new Property<string>(false);
        public string RomanValue
        {
            get => _privateRomanValueProperty.GetValue();
            set => _privateRomanValueProperty.SetValue(value);
        }

        private readonly Property<int> _privatePriceProperty = new Property<int>(false);
        public int Price
        {
            get => _privatePriceProperty.GetValue();
            set => _privatePriceProperty.SetValue(value);
        }

        /// <summary>
        /// Unlocked, Owned and Locked are independent flags. Nothing in this class derives one from
        /// another, so each must be set on its own.
        /// </summary>
        public Property<bool> UnlockedProperty { get; } = new Property<bool>(false);

        public bool Unlocked
        {
            get => UnlockedProperty.GetValue();
            set => UnlockedProperty.SetValue(value);
        }

        public Property<bool> OwnedProperty { get; } = new Property<bool>(false);

        public bool Owned
        {
            get => OwnedProperty.GetValue();
            set => OwnedProperty.SetValue(value);
        }

        private readonly Property<bool> _privateLockedProperty = new Property<bool>(false);
        public bool Locked
        {
            get => _privateLockedProperty.GetValue();
            set => _privateLockedProperty.SetValue(value);
        }

        private readonly VariableContext<PropertyContext> PropertyEzVariableContext = new VariableContext<PropertyContext>(null);
        public PropertyContext Property 
        { 
            get => PropertyEzVariableContext.Value;
            set => PropertyEzVariableContext.Value = value;
        }
        
    }
}
