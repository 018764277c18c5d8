/*
 * Keeps one equipped card and one default card definition per equipment slot, in two five-element
 * arrays indexed by the constants below. Every lookup and store by card type maps the type to an
 * index through GetCard or SetByCardType, and both throw ArgumentOutOfRangeException for any type
 * outside the five handled. EquipCard swaps a card into its slot and has both the outgoing and the
 * incoming card recalculate stats. UpdateSetBonusOnEquippedCards reruns that recalculation for
 * equipped cards.
 */
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using Fencing.UI.Cards;

namespace Fencing
{
    public class EquippedCardInfo
    {
        private readonly SelectedCardContext[] _equipmentCards;
        private readonly ItemCardDef[] _defaultCards;
        
        private SelectedCardContext _currentSlotCard;
        
        /// <summary>
        /// These slot positions are shared by both arrays, so the two switch statements must map
        /// each card type to the same index.
        /// </summary>
        private const int HeadIndex = 0;
        private const int BodyIndex = 1;
        private const int LegsIndex = 2;
        private const int WeaponIndex = 3;
        private const int FlagIndex = 4;

        /// <summary>
        /// The slot properties read by index directly, skipping the card-type switch, and return
        /// null for an empty slot.
        /// </summary>
        public SelectedCardContext Head => GetCard<SelectedCardContext>(HeadIndex, _equipmentCards);
        public SelectedCardContext Body => GetCard<SelectedCardContext>(BodyIndex, _equipmentCards);
        public SelectedCardContext Legs => GetCard<SelectedCardContext>(LegsIndex, _equipmentCards);
        public SelectedCardContext Weapon => GetCard<SelectedCardContext>(WeaponIndex, _equipmentCards);
        public SelectedCardContext Flag => GetCard<SelectedCardContext>(FlagIndex, _equipmentCards);

        public EquippedCardInfo()
        {
            _equipmentCards = new SelectedCardContext[5];
            _defaultCards = new ItemCardDef[5];
        }

        /// <summary>
        /// Clears the equipped flag on the card it replaces and sets it on the new one,
        /// recalculating each afterwards. Re-equipping the card already in the slot returns that
        /// same card, so it is flagged false, then true, and recalculated twice. A null argument
        /// fails on its CardType before anything changes.
        /// </summary>
        public void EquipCard(SelectedCardContext newCard)
        {
            var replacedCard = SetNewCard(newCard);
            if (!ReferenceEquals(replacedCard, null))
            {
                replacedCard.IsEquipped = false;
                replacedCard.SelectedCardModel.RecalculateStats();
            }

            newCard.IsEquipped = true;
            newCard.SelectedCardModel.RecalculateStats();
        }

        /// <summary>
        /// Reads the slot before overwriting it. For an unhandled type the read throws first, so
        /// the array is left untouched.
        /// </summary>
        private SelectedCardContext SetNewCard(SelectedCardContext card)
        {
            var currentCard = GetCard<SelectedCardContext>(card.CardType, _equipmentCards);
            SetByCardType(card.CardType, card, _equipmentCards);
            return currentCard;
        }

        public void AddDefaultCard(ItemCardDef cardDef)
        {
            SetByCardType(cardDef.Type, cardDef, _defaultCards);
        }

        /// <summary>
        /// Returns null until AddDefaultCard has stored a definition for that type, and a later
        /// AddDefaultCard overwrites the earlier one.
        /// </summary>
        public ItemCardDef GetDefaultCard(S.ItemCardType cardType)
        {
            return GetCard<ItemCardDef>(cardType, _defaultCards);
        }

        public SelectedCardContext GetEquippedCard(S.ItemCardType cardType)
        {
            return GetCard<SelectedCardContext>(cardType, _equipmentCards);
        }

        private T GetCard<T>(S.ItemCardType cardType, IReadOnlyList<T> array)
        {
            switch (cardType)
            {
                case S.ItemCardType.Helmet:
                    return GetCard(HeadIndex, array);
                case S.ItemCardType.Body:
                    return GetCard(BodyIndex, array);
                case S.ItemCardType.Legs:
                    return GetCard(LegsIndex, array);
                case S.ItemCardType.Banner:
                    return GetCard(FlagIndex, array);
                case S.ItemCardType.Weapon:
                    return GetCard(WeaponIndex, array);
                default:
                    throw new ArgumentOutOfRangeException(nameof(cardType), cardType, null);
            }
        }

        private T GetCard<T>(int index, IReadOnlyList<T> array)
        {
            return array[index];
        }


        /// <summary>
        /// A null list recalculates every equipped card; otherwise only cards whose definition Id
        /// appears in the list, matched with List.Contains. Empty slots are skipped, and an empty
        /// list recalculates nothing.
        /// </summary>
        public void UpdateSetBonusOnEquippedCards(List<string> itemsIds)
        {
            if (ReferenceEquals(itemsIds, null))
            {
                foreach (var equipmentCard in _equipmentCards)
                {
                    if (equipmentCard == null) continue;
                    equipmentCard.SelectedCardModel.RecalculateStats();
                }
                return;
            }

            foreach (var equipmentCard in _equipmentCards)
            {
                if (equipmentCard == null) continue;
                if (itemsIds.Contains(equipmentCard.SelectedCardModel.CardDef.Id))
                {
                    equipmentCard.SelectedCardModel.RecalculateStats();
                }
            }
        }

        private void SetByCardType<T>(S.ItemCardType cardType, T card, IList<T> array)
        {
            switch (cardType)
            {
                case S.ItemCardType.Helmet:
                    array[HeadIndex] = card;
                    break;
                case S.ItemCardType.Body:
                    array[BodyIndex] = card;
                    break;
                case S.ItemCardType.Legs:
                    array[LegsIndex] = card;
                    break;
                case S.ItemCardType.Banner:
                    array[FlagIndex] = card;
                    break;
                case S.ItemCardType.Weapon:
                    array[WeaponIndex] = card;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
