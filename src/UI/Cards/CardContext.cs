/*
 * A card context for the selected-card view, backed by a SelectedCardModel and sortable through
 * IComparable. Selecting the card also toggles the count bar. CompareTo orders cards by descending
 * CardPower, then by ascending CardRarity.
 */
using System;
using PestelLib.SharedLogic;
using S;
using UiData;
using UnityEngine;

namespace Fencing.UI.Cards
{
    public class SelectedCardContext : CardContext, IComparable
    {
        private Property<ItemCardType> CardTypeProperty { get; } = new Property<ItemCardType>();

        /// <summary>
        /// Overrides the base property with one created without the base's true argument, so it
        /// starts at this Property's own default instead.
        /// </summary>
        public override Property<bool> IsShowCardsCountBarProperty { get; } = new Property<bool>();

        public SelectedCardContext(SelectedCardModel selectedCardModel) : base(selectedCardModel)
        {
            SelectedCardModel = selectedCardModel;
        }

        public SelectedCardModel SelectedCardModel { get; }

        public ItemCardType CardType
        {
            get => CardTypeProperty.GetValue();
            set => CardTypeProperty.SetValue(value);
        }

        public override bool Selected
        {
            get => SelectedProperty.GetValue();
            set
            {
                SelectedProperty.SetValue(value);
                // The count bar follows selection: it is shown while the card is selected and
                // hidden otherwise.
                IsShowCardsCountBar = value;
            }
        }

        public override bool IsShowCardsCountBar
        {
            get => IsShowCardsCountBarProperty.GetValue();
            set => IsShowCardsCountBarProperty.SetValue(value);
        }

        public string CardId { get; set; }


        /// <summary>
        /// Returns -1 when this card should come first. Example: powers 10 and 8 give -1 for the
        /// card with 10. Equal powers fall back to rarity, where the smaller enum value comes
        /// first. A null argument returns 1, so null sorts before any card, and an argument of any
        /// other type throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            SelectedCardContext otherPhone = obj as SelectedCardContext;
            if (otherPhone == null)
            {
                throw new System.ArgumentException("Not valid type of argument.");
            }

            if (CardPower < otherPhone.CardPower)
            {
                return 1;
            }
            else if (CardPower > otherPhone.CardPower)
            {
                return -1;
            }
            else if (CardRarity > otherPhone.CardRarity)
            {
                return 1;
            }
            else if (CardRarity < otherPhone.CardRarity)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }
}
