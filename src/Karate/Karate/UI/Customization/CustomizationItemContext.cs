/*
 * Describes one customization item for binding: text, icon and identifiers, equipped and selection
 * state, bonus values, perk text, and nested locker, property and revenue contexts. Scalar values
 * sit in Property objects and nested contexts in VariableContext fields. Each has a plain C#
 * property that forwards reads and writes. Colors holds further items of this same type, so an
 * item can carry its own colour variants. The class computes nothing: the code that builds it
 * fills every value, and Model is fixed at construction.
 */
using PestelLib.ClientConfig;
using PestelLib.SharedLogic.Defs;
using Fencing.UI;
using UiData;

namespace Fencing
{
    public class CustomizationItemContext : Context, IModelReference
    {
        public Property<string> NameProperty { get; } = new Property<string>();
        public Property<string> IdProperty { get; } = new Property<string>();
        public Property<string> IconProperty { get; } = new Property<string>();
        public Property<int> GroupIdProperty { get; } = new Property<int>();
        public Property<bool> EquippedProperty { get; } = new Property<bool>();
        public Property<string> DescriptionProperty { get; } = new Property<string>();
        public Property<bool> SelectionBlockedProperty { get; } = new Property<bool>();
        public Property<bool> ColorableProperty { get; } = new Property<bool>();

        /// <summary>
        /// Items of this same class. The collection starts empty, and nothing here keeps it in step
        /// with Colorable.
        /// </summary>
        public Collection<CustomizationItemContext> Colors { get; } = new Collection<CustomizationItemContext>();

        /// <summary>
        /// These are public readonly fields, not properties, so the holder objects cannot be
        /// swapped. The context each one holds can still be replaced through Locker.
        /// </summary>
        public readonly VariableContext<LockerContext> LockerEzVariableContext =
            new VariableContext<LockerContext>();

        /// <summary>
        /// Wraps the PropertyContext exposed through the member named Property below.
        /// </summary>
        public readonly VariableContext<PropertyContext> PropertyEzVariableContext =
            new VariableContext<PropertyContext>();
        
        /// <summary>
        /// Bonus values are stored as floats with no range checks, so any value passed in,
        /// including a negative one, is kept as given.
        /// </summary>
        public Property<float> RevenueSetBonusProperty { get; } = new Property<float>();
        public Property<float> FocusSpeedBonusProperty { get; } = new Property<float>();
        public Property<float> FocusThresholdBonusProperty { get; } = new Property<float>();
        public Property<float> FocusRecoverySpeedBonusProperty { get; } = new Property<float>();
        public Property<float> FocusAmountBonusProperty { get; } = new Property<float>();
        public Property<float> WeaponCritChanceBonusProperty { get; } = new Property<float>();
        public Property<float> WeaponEvasionChanceBonusProperty { get; } = new Property<float>();
        
        /// <summary>
        /// Paired with SetRevenueAvailableProperty, but that flag is set separately and is not
        /// derived from whether SetRevenue holds a context.
        /// </summary>
        public readonly VariableContext<RevenueContext> SetRevenueEzVariableContext =
            new VariableContext<RevenueContext>();
        public Property<bool> SetRevenueAvailableProperty { get; } = new Property<bool>();
        
        public Property<bool> IsSpottedProperty { get; } = new Property<bool>();
        public Property<string> ModelIdProperty { get; } = new Property<string>();
        public Property<string> ColorProperty { get; } = new Property<string>();
        public Property<string> PerkNameProperty { get; } = new Property<string>();
        public Property<string> PerkDescriptionProperty { get; } = new Property<string>();
        public Property<bool> HasPerkProperty { get; } = new Property<bool>();

        public Property<bool> IsDescShownProperty { get; } = new Property<bool>();

        public Property<bool> IsWeaponProperty { get; } = new Property<bool>();

        /// <summary>
        /// Model accepts any object, including null, and can be set only here because its setter is
        /// private.
        /// </summary>
        public CustomizationItemContext(object model)
        {
            Model = model;
        }

        public object Model { get; private set; }

        public string Name
        {
            get => NameProperty.GetValue();
            set => NameProperty.SetValue(value);
        }

        public string Id
        {
            get => IdProperty.GetValue();
            set => IdProperty.SetValue(value);
        }

        public string Icon
        {
            get => IconProperty.GetValue();
            set => IconProperty.SetValue(value);
        }

        public int GroupId
        {
            get => GroupIdProperty.GetValue();
            set => GroupIdProperty.SetValue(value);
        }

        /// <summary>
        /// Stored independently of EquippedCardInfo's slots, so setting it here equips nothing.
        /// </summary>
        public bool Equipped
        {
            get => EquippedProperty.GetValue();
            set => EquippedProperty.SetValue(value);
        }

        public string Description
        {
            get => DescriptionProperty.GetValue();
            set => DescriptionProperty.SetValue(value);
        }

        /// <summary>
        /// A stored flag only; nothing in this class refuses selection when it is true.
        /// </summary>
        public bool SelectionBlocked
        {
            get => SelectionBlockedProperty.GetValue();
            set => SelectionBlockedProperty.SetValue(value);
        }

        public bool Colorable
        {
            get => ColorableProperty.GetValue();
            set => ColorableProperty.SetValue(value);
        }

        public LockerContext Locker
        {
            get => LockerEzVariableContext.Value;
            set => LockerEzVariableContext.Value = value;
        }

        /// <summary>
        /// Reads and writes the value held by PropertyEzVariableContext, so the same context is
        /// reachable through either member.
        /// </summary>
        public PropertyContext Property
        {
            get => PropertyEzVariableContext.Value;
            set => PropertyEzVariableContext.Value = value;
        }
        
        public float RevenueSetBonus
        {
            get => RevenueSetBonusProperty.GetValue();
            set => RevenueSetBonusProperty.SetValue(value);
        }

        public float FocusSpeedBonus
        {
            get => FocusSpeedBonusProperty.GetValue();
            set => FocusSpeedBonusProperty.SetValue(value);
        }

        public float FocusThresholdBonus
        {
            get => FocusThresholdBonusProperty.GetValue();
            set => FocusThresholdBonusProperty.SetValue(value);
        }

        public float FocusRecoverySpeedBonus
        {
            get => FocusRecoverySpeedBonusProperty.GetValue();
            set => FocusRecoverySpeedBonusProperty.SetValue(value);
        }

        public float FocusAmountBonus
        {
            get => FocusAmountBonusProperty.GetValue();
            set => FocusAmountBonusProperty.SetValue(value);
        }

        public float WeaponCritChanceBonus
        {
            get => WeaponCritChanceBonusProperty.GetValue();
            set => WeaponCritChanceBonusProperty.SetValue(value);
        }

        public float WeaponEvasionChanceBonus
        {
            get => WeaponEvasionChanceBonusProperty.GetValue();
            set => WeaponEvasionChanceBonusProperty.SetValue(value);
        }

        public RevenueContext SetRevenue
        {
            get => SetRevenueEzVariableContext.Value;
            set => SetRevenueEzVariableContext.Value = value;
        }
        
        public bool SetRevenueAvailable
        {
            get => SetRevenueAvailableProperty.GetValue();
            set => SetRevenueAvailableProperty.SetValue(value);
        }

        public bool IsSpotted
        {
            get => IsSpottedProperty.GetValue();
            set => IsSpottedProperty.SetValue(value);
        }

        public string ModelId
        {
            get => ModelIdProperty.GetValue();
            set => ModelIdProperty.SetValue(value);
        }

        public string Color
        {
            get => ColorProperty.GetValue();
            set => ColorProperty.SetValue(value);
        }

        public string PerkName
        {
            get => PerkNameProperty.GetValue();
            set => PerkNameProperty.SetValue(value);
        }

        public string PerkDescription
        {
            get => PerkDescriptionProperty.GetValue();
            set => PerkDescriptionProperty.SetValue(value);
        }

        /// <summary>
        /// A flag of its own, not derived from whether PerkName or PerkDescription has been set.
        /// </summary>
        public bool HasPerk
        {
            get => HasPerkProperty.GetValue();
            set => HasPerkProperty.SetValue(value);
        }

        public bool IsDescShown
        {
            get => IsDescShownProperty.GetValue();
            set => IsDescShownProperty.SetValue(value);
        }

        /// <summary>
        /// Stored separately from any card type; nothing in this class sets it.
        /// </summary>
        public bool IsWeapon
        {
            get => IsWeaponProperty.GetValue();
            set => IsWeaponProperty.SetValue(value);
        }
    }
}
