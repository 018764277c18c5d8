/*
 * Builds the SelectedCardContext for an item card from its definition and state. It takes stats
 * and upgrade progress from shared logic, adds localized school and slot-bonus labels and the
 * legendary mastery bonus, and checks whether the card matches the current style's school.
 * RecalculateStats later fills EquippedCardPower with the power of the card equipped in the same
 * slot type.
 */
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogic.Modules;
using PestelLib.Localization;
using S;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing.UI.Cards
{
    public class SelectedCardModel
    {
        public SelectedCardContext Context { get; private set; }

        public ItemCardDef CardDef { get; private set; }

        public ItemCardState CardState { get; private set; }

        [Dependency]
        private SharedLogicCore _sharedLogicCore;
        [Dependency]
        private LocalizationData _localizationData;

        public SelectedCardModel(Card card)
        {
            // Dependencies are injected first because InitAsItemCard uses them. Only card.Item is
            // read.
            ContainerHolder.Container.BuildUp(this);
            InitAsItemCard(card.Item);
        }

        private void InitAsItemCard(ItemCard itemCard)
        {
            CardDef = itemCard.ItemCardDef;
            CardState = itemCard.ItemCardState;
            var cardEffectsContainer =
                _sharedLogicCore.Context.CardEffectsModule.CardEffectsFactory.GetContainer(CardState);

            QuantityInfo quantityInfo = _sharedLogicCore.Context.ItemCardModule.GetQuantityToLvlUp(itemCard.ItemCardState);

            // A Common card keeps this literal text, which becomes COMMON_NO after upper-casing.
            // Other schools look up "name_" plus the lower-cased school type.
            var schoolName = "common_no";
            if (CardDef.SchoolType != StyleSchoolType.Common)
            {
                schoolName = _localizationData.Get("name_" + CardDef.SchoolType.ToString().ToLower());
            }

            // Stats here stay floats, without the int truncation CardModel applies. MasteryBonus
            // is nonzero only for legendary cards: a MasterBonus of 0.15 rounds to 15. HasBonus
            // compares the active style's school group with the card's school type.
            Context = new SelectedCardContext(this)
            {
                Name = CardDef.Name,
                
                CardType = CardDef.Type,
                CardTypeIcon = CardDef.Type.ToString(),
                SetName = CardDef.GroupId,
                CardIcon = CardDef.Icon,
                CardPower = cardEffectsContainer.Power,
                CardProgress = quantityInfo.Current,
                CardRarity = CardDef.Rarity,
                ToLvlUp = quantityInfo.ToLevelUp,
                UpgradeRatio = (float) quantityInfo.Current / quantityInfo.ToLevelUp,
                Interactable = false,
                IsEquipped = false,
                AdditionalInfo = string.Empty,
                IsMoneyCard = false,
                GroupId = CardDef.GroupId,
                Attack = cardEffectsContainer.Attack,
                Protection = cardEffectsContainer.Protection,
                Energy = cardEffectsContainer.Energy,
                SchoolType = CardDef.SchoolType,
                SchoolGroupName = schoolName.ToUpperInvariant(),
                IsNonStyle = CardDef.SchoolType == StyleSchoolType.Common,
                MasteryBonus = itemCard.ItemCardDef.Rarity == CardRarity.Legendary ? Mathf.RoundToInt(_sharedLogicCore.ConstantSettings.MasterBonus * 100f) : 0,
                SchoolBonus = GetSchoolBonus(CardDef).ToUpperInvariant(),
                HasBonus = _sharedLogicCore.Context.StyleModule.CurrentStyleDef.SchoolGroupId == CardDef.SchoolType,
                IsNew = _sharedLogicCore.Context.ItemCardModule.IsNewCard(itemCard.ItemCardDef.Id),
                CardId = itemCard.ItemCardDef.Id,
            };
        }
        
        /// <summary>
        /// Maps the slot type to its localized bonus text. Any other type returns null.
        /// </summary>
        public string GetSchoolBonus(ItemCardDef cardDef){
            string result = null;
            switch (cardDef.Type)
            {
                case ItemCardType.Helmet:
                    result = _localizationData.Get("head_bonus");
                    break;
                case ItemCardType.Body:
                    result = _localizationData.Get("body_bonus");
                    break;
                case ItemCardType.Legs:
                    result = _localizationData.Get("legs_bonus");
                    break;
                case ItemCardType.Weapon:
                    result = _localizationData.Get("weapon_bonus");
                    break;
                case ItemCardType.Banner:
                    result = _localizationData.Get("banner_bonus");
                    break;
            }

            return result;
        }

        /// <summary>
        /// Uses the same lookup as the equipped part of CardModel.SetEquivalentStats. It gives 0
        /// when nothing is equipped in this card's slot type, and otherwise the equipped card's
        /// power truncated to int.
        /// </summary>
        public void RecalculateStats()
        {
            var equippedCard = _sharedLogicCore.Context.ItemCardModule.GetEquippedCardDefByType(CardDef.Type);

            if (equippedCard == null)
            {
                Context.EquippedCardPower = 0;
                return;
            }

            var cardId = _sharedLogicCore.Context.ItemCardModule.GetEquippedCardIdByType(equippedCard.Type);
            var cardState =
                PestelLib.SharedLogic.Utils.CardUtils.GetCardState(cardId, _sharedLogicCore.Context.ItemCardModule.OwnedCards,
                    _sharedLogicCore);

            var cardEffectsContainer =
                _sharedLogicCore.Context.CardEffectsModule.CardEffectsFactory.GetContainer(cardState);
            Context.EquippedCardPower = (int) cardEffectsContainer.Power;
        }
    }
}
