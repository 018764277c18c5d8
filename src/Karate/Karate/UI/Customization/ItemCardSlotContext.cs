/*
 * Represents one equipment slot on the customization screen, holding its card type, the cards
 * available for it and several display flags. The type and model are fixed by the constructor.
 * Flags change through their setters or the bindable ToggleSelected, and CardsCountWithoutDefault
 * counts the cards by a flag on their definitions.
 */
using PestelLib.ClientConfig;
using PestelLib.SharedLogic.Defs;
using Fencing.UI.Cards;
using UiData;

namespace Fencing
{
    public class ItemCardSlotContext : Context, IModelReference
    {
        public object Model { get; private set; }
        public S.ItemCardType CardType { get; private set; }

        public Property<string> IconProperty { get; } = new Property<string>();
        public Collection<SelectedCardContext> Cards { get; } = new Collection<SelectedCardContext>();
        public Property<bool> HasBonusProperty { get; } = new Property<bool>();
        public Property<bool> HasStatsProperty { get; } = new Property<bool>();
        public Property<bool> HasPerksProperty { get; } = new Property<bool>();
        public Property<bool> IsNewProperty { get; } = new Property<bool>();
        public Property<bool> SelectedProperty { get; } = new Property<bool>();

        public ItemCardSlotContext(S.ItemCardType cardType, object model = null)
        {
            CardType = cardType;
            // The icon name is the enum member name, so ItemCardType.Helmet gives "Helmet".
            Icon = cardType.ToString();
            Model = model;
        }

        public string Icon
        {
            get => IconProperty.GetValue();
            set => IconProperty.SetValue(value);
        }

        public bool HasBonus
        {
            get => HasBonusProperty.GetValue();
            set => HasBonusProperty.SetValue(value);
        }

        public bool HasStats
        {
            get => HasStatsProperty.GetValue();
            set => HasStatsProperty.SetValue(value);
        }

        public bool HasPerks
        {
            get => HasPerksProperty.GetValue();
            set => HasPerksProperty.SetValue(value);
        }

        public bool IsNew
        {
            get => IsNewProperty.GetValue();
            set => IsNewProperty.SetValue(value);
        }

        public bool Selected
        {
            get => SelectedProperty.GetValue();
            set => SelectedProperty.SetValue(value);
        }

        /// <summary>
        /// Marked BindableMethod so a view can call it; each call flips Selected.
        /// </summary>
        [BindableMethod]
        public void ToggleSelected()
        {
            Selected = !Selected;
        }

        /// <summary>
        /// Starts from the full count and subtracts each card whose definition has AllowDrop false:
        /// four cards with one such card give 3. Every card needs a non-null model and definition,
        /// or the loop throws.
        /// </summary>
        public int CardsCountWithoutDefault
        {
            get
            {
                var cardsCount = Cards.Count;
                for (int i = 0; i < Cards.Count; i++)
                {
                    if (!Cards.GetItem(i).SelectedCardModel.CardDef.AllowDrop)
                    {
                        cardsCount--;
                    }
                }

                return cardsCount;
            }
        }
    }
}
