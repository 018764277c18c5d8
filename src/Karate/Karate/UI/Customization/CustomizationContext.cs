/*
 * Holds the observable state of the equipment customization screen: the slot list, the selected
 * slot, a loading flag, power figures with highlight flags, popup visibility, stats and per-slot
 * bonus flags. Each value lives in a Property or Collection object exposed for binding, and a
 * plain C# property of matching name reads and writes through it. The power setters also derive
 * highlight flags. The full-power highlight compares against the base power already stored, so
 * base power should be set first. The context owns its EquippedCardInfo and returns the screen
 * given to its constructor as Model.
 */
using UiData;
using Fencing.UI.Cards;
using PestelLib.ClientConfig;

namespace Fencing
{
    public class CustomizationContext : Context, IModelReference
    {
        public Collection<ItemCardSlotContext> Slots { get; } = new Collection<ItemCardSlotContext>();

        public Property<ItemCardSlotContext> SelectedItemCardSlotProperty { get; } =
            new Property<ItemCardSlotContext>();

        /// <summary>
        /// Loading is a stored flag only; no other setter in this class changes it.
        /// </summary>
        public Property<bool> LoadingProperty { get; } = new Property<bool>();

        /// <summary>
        /// Created with the context and never replaced, so every user of this context shares the
        /// same slot state.
        /// </summary>
        public EquippedCardInfo EquippedCardInfo { get; } = new EquippedCardInfo();

        public Property<float> PlayerFullPowerProperty { get; } = new Property<float>();
        /// <summary>
        /// Unlike the other flags this one starts true, so the full-power highlight is on until
        /// PlayerFullPower is first assigned.
        /// </summary>
        public Property<bool> IsHighlightFullPowerProperty { get; } = new Property<bool>(true);

        public Property<float> PlayerBasePowerProperty { get; } = new Property<float>();
        public Property<bool> IsHighlightBasePowerProperty { get; } = new Property<bool>();

        public Property<float> PlayerSchoolPowerProperty { get; } = new Property<float>();
        public Property<bool> IsHighlightSchoolPowerProperty { get; } = new Property<bool>();

        public Property<float> PlayerSetPowerProperty { get; } = new Property<float>();

        public Property<bool> IsHighlightSetPowerProperty { get; } = new Property<bool>();

        /// <summary>
        /// Only stored; unlike the power values it drives no highlight flag.
        /// </summary>
        public Property<float> MasteryBonusPercentProperty { get; } = new Property<float>();

        public Property<bool> IsDetailedPowerPopupVisibleProperty { get; } = new Property<bool>();

        public Property<bool> IsQuestionPopupVisibleProperty { get; } = new Property<bool>();

        public Property<bool> IsCardDetailedPopupVisibleProperty { get; } = new Property<bool>();

        public Property<bool> isPutOnButtonHighlightedProperty { get; } = new Property<bool>();
        public Property<bool> IsPowerHighlightedProperty { get; } = new Property<bool>();
        public Property<bool> IsUpgradeButtonShownProperty { get; } = new Property<bool>();

        /// <summary>
        /// Integer stats shown on the screen; unlike the power values they have no highlight logic.
        /// </summary>
        public Property<int> EnergyProperty { get; } = new Property<int>();
        public Property<int> AttackProperty { get; } = new Property<int>();
        public Property<int> ProtectionProperty { get; } = new Property<int>();

        /// <summary>
        /// One flag per equipment slot, matching the five slots of EquippedCardInfo, plus one for
        /// the whole set. This class stores them without deriving them from the equipped cards.
        /// </summary>
        public Property<bool> HeadBonusProperty { get; } = new Property<bool>();
        public Property<bool> BodyBonusProperty { get; } = new Property<bool>();
        public Property<bool> LegsBonusProperty { get; } = new Property<bool>();
        public Property<bool> BannerBonusProperty { get; } = new Property<bool>();
        public Property<bool> WeaponBonusProperty { get; } = new Property<bool>();
        public Property<bool> SetBonusProperty { get; } = new Property<bool>();

        public Property<bool> IsSchoolPopupVisibleProperty { get; } = new Property<bool>();

        private readonly CustomizationScreen _model;

        public CustomizationContext(CustomizationScreen model)
        {
            _model = model;
        }

        /// <summary>
        /// Exposes the screen object passed to the constructor as an untyped value for
        /// IModelReference.
        /// </summary>
        public object Model => _model;

        /// <summary>
        /// Follows the selected slot to its selected card, returning null when no slot is selected
        /// or the slot has no card collection. It reads Slots.SelectedItem, not
        /// SelectedItemCardSlotProperty, so within this class the two selections are separate
        /// values.
        /// </summary>
        public SelectedCardContext GetSelectedCard => Slots.SelectedItem?.Cards?.SelectedItem;

        public ItemCardSlotContext SelectedItemCardSlot
        {
            // Keeps no field of its own; it reads and writes only through
            // SelectedItemCardSlotProperty.
            get => SelectedItemCardSlotProperty.GetValue();
            set => SelectedItemCardSlotProperty.SetValue(value);
        }

        public bool Loading
        {
            get => LoadingProperty.GetValue();
            set => LoadingProperty.SetValue(value);
        }

        public float PlayerFullPower
        {
            get => PlayerFullPowerProperty.GetValue();
            set
            {
                PlayerFullPowerProperty.SetValue(value);
                // Highlights only when the new value exceeds the base power stored now. With base
                // 100, setting full to 120 turns the highlight on; if full is set to 120 while
                // base is still 150, it stays off until full is set again.
                IsHighlightFullPower = value > PlayerBasePower;
            }
        }

        public bool IsHighlightFullPower
        {
            get => IsHighlightFullPowerProperty.GetValue();
            set => IsHighlightFullPowerProperty.SetValue(value);
        }

        public float PlayerBasePower
        {
            get => PlayerBasePowerProperty.GetValue();
            set
            {
                PlayerBasePowerProperty.SetValue(value);
                // Zero or negative base power clears its highlight.
                IsHighlightBasePower = value > 0;
            }
        }

        public bool IsHighlightBasePower
        {
            get => IsHighlightBasePowerProperty.GetValue();
            set => IsHighlightBasePowerProperty.SetValue(value);
        }

        public float PlayerSchoolPower
        {
            get => PlayerSchoolPowerProperty.GetValue();
            set
            {
                PlayerSchoolPowerProperty.SetValue(value);
                // Same rule as base power: any value above zero turns the highlight on.
                IsHighlightSchoolPower = value > 0;
            }
        }

        public bool IsHighlightSchoolPower
        {
            get => IsHighlightSchoolPowerProperty.GetValue();
            set => IsHighlightSchoolPowerProperty.SetValue(value);
        }

        public float PlayerSetPower
        {
            get => PlayerSetPowerProperty.GetValue();
            set
            {
                PlayerSetPowerProperty.SetValue(value);
                // Compared with 0f, so any positive set power, however small, turns the highlight
                // on.
                IsHighlightSetPower = value > 0f;
            }
        }

        public bool IsHighlightSetPower
        {
            get => IsHighlightSetPowerProperty.GetValue();
            set => IsHighlightSetPowerProperty.SetValue(value);
        }

        public float MasteryBonusPercent
        {
            get => MasteryBonusPercentProperty.GetValue();
            set => MasteryBonusPercentProperty.SetValue(value);
        }

        public bool IsDetailedPowerPopupVisible
        {
            get => IsDetailedPowerPopupVisibleProperty.GetValue();
            set => IsDetailedPowerPopupVisibleProperty.SetValue(value);
        }
        
        public bool IsQuestionPopupVisible
        {
            get => IsQuestionPopupVisibleProperty.GetValue();
            set => IsQuestionPopupVisibleProperty.SetValue(value);
        }

        public bool IsCardDetailedPopupVisible
        {
            get => IsCardDetailedPopupVisibleProperty.GetValue();
            set => IsCardDetailedPopupVisibleProperty.SetValue(value);
        }

        public bool isPutOnButtonHighlighted
        {
            get => isPutOnButtonHighlightedProperty.GetValue();
            set => isPutOnButtonHighlightedProperty.SetValue(value);
        }

        public bool IsPowerHighlighted
        {
            get => IsPowerHighlightedProperty.GetValue();
            set => IsPowerHighlightedProperty.SetValue(value);
        }

        public bool IsUpgradeButtonShown
        {
            get => IsUpgradeButtonShownProperty.GetValue();
            set => IsUpgradeButtonShownProperty.SetValue(value);
        }

        public int Energy
        {
            get => EnergyProperty.GetValue();
            set => EnergyProperty.SetValue(value);
        }

        public int Attack
        {
            get => AttackProperty.GetValue();
            set => AttackProperty.SetValue(value);
        }

        public int Protection
        {
            get => ProtectionProperty.GetValue();
            set => ProtectionProperty.SetValue(value);
        }

        public bool HeadBonus
        {
            get => HeadBonusProperty.GetValue();
            set => HeadBonusProperty.SetValue(value);
        }

        public bool BodyBonus
        {
            get => BodyBonusProperty.GetValue();
            set => BodyBonusProperty.SetValue(value);
        }

        public bool LegsBonus
        {
            get => LegsBonusProperty.GetValue();
            set => LegsBonusProperty.SetValue(value);
        }

        public bool BannerBonus
        {
            get => BannerBonusProperty.GetValue();
            set => BannerBonusProperty.SetValue(value);
        }

        public bool WeaponBonus
        {
            get => WeaponBonusProperty.GetValue();
            set => WeaponBonusProperty.SetValue(value);
        }

        public bool SetBonus
        {
            get => SetBonusProperty.GetValue();
            set => SetBonusProperty.SetValue(value);
        }

        public bool IsSchoolPopupVisible
        {
            get => IsSchoolPopupVisibleProperty.GetValue();
            set => IsSchoolPopupVisibleProperty.SetValue(value);
        }
    }
}
