/*
 * Bindable view state for a card. Every displayed value has a get-only Property, created once with
 * the object so that bindings keep pointing at the same instance, and a matching C# property that
 * reads and writes it. The constructor that takes a model keeps the source object as Model and,
 * when it is a CardModel, also as CardModel. Most values are set by model classes in object
 * initializers. The CardRarity setter derives CardRarityName and the IsCommon, IsRare and
 * IsLegendary flags. Virtual members let SelectedCardContext replace the count-bar property and
 * tie it to selection.
 */
using PestelLib.SharedLogic;
using S;
using UiData;
using UnityEngine;

namespace Fencing.UI.Cards
{
    public class CardContext : Context, IModelReference
    {
        public Property<string> NameProperty { get; } = new Property<string>();

        public Property<string> SetNameProperty { get; } = new Property<string>();

        /// <summary>
        /// The power of this card. CardModel stores int-truncated values here, while
        /// SelectedCardModel stores the float straight from the effects container.
        /// </summary>
        public Property<float> CardPowerProperty { get; } = new Property<float>();

        /// <summary>
        /// The power of the card currently equipped in the same slot type, or 0 when that slot is
        /// empty. SetEquivalentStats and RecalculateStats fill it so the view can compare it with
        /// CardPower.
        /// </summary>
        public Property<float> EquippedCardPowerProperty { get; } = new Property<float>();

        public Property<StyleSchoolType> SchoolTypeProperty { get; } = new Property<StyleSchoolType>();

        public Property<string> SchoolGroupNameProperty { get; } = new Property<string>();

        /// <summary>
        /// Private, unlike its neighbours, so only the MasteryBonus wrapper exposes it.
        /// </summary>
        private Property<int> MasteryBonusProperty { get; } = new Property<int>();

        /// <summary>
        /// One of only two properties given an explicit starting value. This one starts at white,
        /// and the count bar starts at true.
        /// </summary>
        public Property<Color> FullPowerColorProperty { get; } = new Property<Color>(Color.white);

        public Property<string> CardIconProperty { get; } = new Property<string>();

        /// <summary>
        /// Set true only by CardModel's money-card path, which also fills MoneyValue and IsHard.
        /// </summary>
        public Property<bool> IsMoneyCardProperty { get; } = new Property<bool>();

        public Property<bool> IsNonStyleProperty { get; } = new Property<bool>();

        /// <summary>
        /// True for a money card whose money type is HardMoney.
        /// </summary>
        public Property<bool> IsHardProperty { get; } = new Property<bool>();

        /// <summary>
        /// SelectedCardModel fills this from ItemCardModule.IsNewCard.
        /// </summary>
        public Property<bool> IsNewProperty { get; } = new Property<bool>();

        public Property<bool> IsUpgradedProperty { get; } = new Property<bool>();

        public Property<int> MoneyValueProperty { get; } = new Property<int>();

        public Property<bool> InteractableProperty { get; } = new Property<bool>();

        /// <summary>
        /// The fraction CardProgress / ToLvlUp as the models compute it. For example, 3 owned of 5
        /// needed gives 0.6.
        /// </summary>
        public Property<float> UpgradeRatioProperty { get; } = new Property<float>();

        /// <summary>
        /// CardProgress is the current count and ToLvlUp is the count needed, both taken from
        /// GetQuantityToLvlUp.
        /// </summary>
        public Property<int> CardProgressProperty { get; } = new Property<int>();

        public Property<int> ToLvlUpProperty { get; } = new Property<int>();

        public Property<string> CardTypeIconProperty { get; } = new Property<string>();

        /// <summary>
        /// Both model init paths set this to false.
        /// </summary>
        public Property<bool> IsEquippedProperty { get; } = new Property<bool>();

        public Property<string> AdditionalInfoProperty { get; } = new Property<string>();

        public Property<bool> SelectedProperty { get; } = new Property<bool>();

        /// <summary>
        /// Virtual and defaulting to true, so the count bar shows unless a subclass replaces the
        /// property, as SelectedCardContext does.
        /// </summary>
        public virtual Property<bool> IsShowCardsCountBarProperty { get; } = new Property<bool>(true);

        public Property<float> ProtectionProperty { get; } = new Property<float>();

        public Property<float> EnergyProperty { get; } = new Property<float>();

        public Property<float> AttackProperty { get; } = new Property<float>();

        public Property<CardRarity> CardRarityProperty { get; } = new Property<CardRarity>();

        public Property<bool> IsCommonProperty { get; } = new Property<bool>();

        public Property<bool> IsRareProperty { get; } = new Property<bool>();

        public Property<bool> IsLegendaryProperty { get; } = new Property<bool>();

        /// <summary>
        /// A separate flag with its own Property. The CardRarity setter writes IsLegendary but not
        /// this one.
        /// </summary>
        public Property<bool> IsLegenderyProperty { get; } = new Property<bool>();

        public Property<string> CardRarityNameProperty { get; } = new Property<string>();

        public Property<string> GroupIdProperty { get; } = new Property<string>();

        public Property<bool> HideCardProperty { get; } = new Property<bool>();

        /// <summary>
        /// CardModel sets this only when the owned quantity is above 1, together with CopiesAmount.
        /// </summary>
        public Property<bool> ShowCopiesProperty { get; } = new Property<bool>();

        public Property<int> CopiesAmountProperty { get; } = new Property<int>();

        /// <summary>
        /// SchoolBonus holds the localized slot-bonus text. HasBonus is true when the current
        /// style's school group equals the card's school type.
        /// </summary>
        public Property<string> SchoolBonusProperty { get; } = new Property<string>();

        public Property<bool> HasBonusProperty { get; } = new Property<bool>();

        /// <summary>
        /// Leaves Model and CardModel null.
        /// </summary>
        public CardContext()
        {
        }

        /// <summary>
        /// The as cast yields null for any other model type. So a context built for a
        /// SelectedCardModel has a set Model but a null CardModel.
        /// </summary>
        public CardContext(object model)
        {
            Model = model;

            CardModel = model as CardModel;
        }

        /// <summary>
        /// A get-only auto property, fixed at construction.
        /// </summary>
        public object Model { get; }

        public CardModel CardModel { get; }

        public string Name
        {
            get => NameProperty.GetValue();
            set => NameProperty.SetValue(value);
        }

        public string SetName
        {
            get => SetNameProperty.GetValue();
            set => SetNameProperty.SetValue(value);
        }

        public float CardPower
        {
            get => CardPowerProperty.GetValue();
            set => CardPowerProperty.SetValue(value);
        }

        public float EquippedCardPower
        {
            get => EquippedCardPowerProperty.GetValue();
            set => EquippedCardPowerProperty.SetValue(value);
        }

        public StyleSchoolType SchoolType
        {
            get => SchoolTypeProperty.GetValue();
            set => SchoolTypeProperty.SetValue(value);
        }

        public string SchoolGroupName
        {
            get => SchoolGroupNameProperty.GetValue();
            set => SchoolGroupNameProperty.SetValue(value);
        }

        public int MasteryBonus
        {
            get => MasteryBonusProperty.GetValue();
            set => MasteryBonusProperty.SetValue(value);
        }

        public Color FullPowerColor
        {
            get => FullPowerColorProperty.GetValue();
            set => FullPowerColorProperty.SetValue(value);
        }

        public string CardIcon
        {
            get => CardIconProperty.GetValue();
            set => CardIconProperty.SetValue(value);
        }

        public bool IsMoneyCard
        {
            get => IsMoneyCardProperty.GetValue();
            set => IsMoneyCardProperty.SetValue(value);
        }

        public bool IsNonStyle
        {
            get => IsNonStyleProperty.GetValue();
            set => IsNonStyleProperty.SetValue(value);
        }

        public bool IsHard
        {
            get => IsHardProperty.GetValue();
            set => IsHardProperty.SetValue(value);
        }

        public bool IsNew
        {
            get => IsNewProperty.GetValue();
            set => IsNewProperty.SetValue(value);
        }

        public bool IsUpgraded
        {
            get => IsUpgradedProperty.GetValue();
            set => IsUpgradedProperty.SetValue(value);
        }

        public int MoneyValue
        {
            get => MoneyValueProperty.GetValue();
            set => MoneyValueProperty.SetValue(value);
        }

        public bool Interactable
        {
            get => InteractableProperty.GetValue();
            set => InteractableProperty.SetValue(value);
        }

        public float UpgradeRatio
        {
            get => UpgradeRatioProperty.GetValue();
            set => UpgradeRatioProperty.SetValue(value);
        }

        public int CardProgress
        {
            get => CardProgressProperty.GetValue();
            set => CardProgressProperty.SetValue(value);
        }

        public int ToLvlUp
        {
            get => ToLvlUpProperty.GetValue();
            set => ToLvlUpProperty.SetValue(value);
        }

        public string CardTypeIcon
        {
            get => CardTypeIconProperty.GetValue();
            set => CardTypeIconProperty.SetValue(value);
        }

        public bool IsEquipped
        {
            get => IsEquippedProperty.GetValue();
            set => IsEquippedProperty.SetValue(value);
        }

        public string AdditionalInfo
        {
            get => AdditionalInfoProperty.GetValue();
            set => AdditionalInfoProperty.SetValue(value);
        }

        /// <summary>
        /// Virtual so subclasses can attach side effects. SelectedCardContext also updates the
        /// count bar here.
        /// </summary>
        public virtual bool Selected
        {
            get => SelectedProperty.GetValue();
            set => SelectedProperty.SetValue(value);
        }

        public virtual bool IsShowCardsCountBar
        {
            get => IsShowCardsCountBarProperty.GetValue();
            set => IsShowCardsCountBarProperty.SetValue(value);
        }

        public float Protection
        {
            get => ProtectionProperty.GetValue();
            set => ProtectionProperty.SetValue(value);
        }

        public float Energy
        {
            get => EnergyProperty.GetValue();
            set => EnergyProperty.SetValue(value);
        }

        public float Attack
        {
            get => AttackProperty.GetValue();
            set => AttackProperty.SetValue(value);
        }

        public CardRarity CardRarity
        {
            get => CardRarityProperty.GetValue();
            set
            {
                // Sets the raw value, then derives the name and flags through the virtual setters.
                // Example: Rare gives CardRarityName "Rare", IsRare true, and IsCommon and
                // IsLegendary false. A value other than these three leaves all three flags false.
                CardRarityProperty.SetValue(value);
                CardRarityName = value.ToString();
                IsCommon = value == CardRarity.Common;
                IsRare = value == CardRarity.Rare;
                IsLegendary = value == CardRarity.Legendary;
            }
        }

        public virtual bool IsCommon
        {
            get => IsCommonProperty.GetValue();
            set => IsCommonProperty.SetValue(value);
        }

        public virtual bool IsRare
        {
            get => IsRareProperty.GetValue();
            set => IsRareProperty.SetValue(value);
        }

        public virtual bool IsLegendary
        {
            get => IsLegendaryProperty.GetValue();
            set => IsLegendaryProperty.SetValue(value);
        }

        public virtual bool IsLegendery
        {
            get => IsLegenderyProperty.GetValue();
            set => IsLegenderyProperty.SetValue(value);
        }

        public string CardRarityName
        {
            get => CardRarityNameProperty.GetValue();
            set => CardRarityNameProperty.SetValue(value);
        }

        public string GroupId
        {
            get => GroupIdProperty.GetValue();
            set => GroupIdProperty.SetValue(value);
        }

        /// <summary>
        /// CardModel's parameterless constructor sets this to true, and its item-card path sets it
        /// to false.
        /// </summary>
        public virtual bool HideCard
        {
            get => HideCardProperty.GetValue();
            set => HideCardProperty.SetValue(value);
        }

        public bool ShowCopies
        {
            get => ShowCopiesProperty.GetValue();
            set => ShowCopiesProperty.SetValue(value);
        }

        public int CopiesAmount
        {
            get => CopiesAmountProperty.GetValue();
            set => CopiesAmountProperty.SetValue(value);
        }

        public string SchoolBonus
        {
            get => SchoolBonusProperty.GetValue();
            set => SchoolBonusProperty.SetValue(value);
        }

        public bool HasBonus
        {
            get => HasBonusProperty.GetValue();
            set => HasBonusProperty.SetValue(value);
        }
    }
}
