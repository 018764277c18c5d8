/*
 * Presenter for one card in the card views. It injects its dependencies, turns a Card into a
 * CardContext in ViewModel, and relays bound clicks through the CardClicked event. Item cards get
 * a name, icon, rarity, truncated stats from the card effects container, and upgrade progress.
 * Money cards get a type icon, a value and a hard-money flag. UpdateCardProgress and
 * SetEquivalentStats later rewrite values in that same ViewModel and rely on _cardId and _cardDef,
 * which only the item-card path sets.
 */
using System;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogicClient;
using PestelLib.SharedLogic.Utils;
using S;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing.UI.Cards
{
    public class CardModel
    {
        public event Action<CardModel> CardClicked;

        public CardContext ViewModel { get; private set; }

        [Dependency]
        private SharedLogicCore _sharedLogicCore;
        [Dependency]
        private CommandProcessor _commandProcessor;

        private string _cardId;
        private ItemCardDef _cardDef;

        /// <summary>
        /// Builds a context with HideCard true and performs no dependency injection.
        /// </summary>
        public CardModel()
        {
            ViewModel = new CardContext(this)
            {
                HideCard = true
            };
        }

        public CardModel(Card card)
        {
            // BuildUp fills the Dependency fields and must run before the init methods, which use
            // _sharedLogicCore. A Card with neither Item nor AnyMoney leaves ViewModel null.
            ContainerHolder.Container.BuildUp(this);
            
            if (card.Item != null)
            {
                InitAsItemCard(card.Item);
            }
            else if (card.AnyMoney != null)
            {
                InitAsMoneyCard(card.AnyMoney);
            }
        }

        private void InitAsItemCard(ItemCard itemCard)
        {
            _cardId = itemCard.ItemCardState.Id;
            _cardDef = itemCard.ItemCardDef;

            var cardState = itemCard.ItemCardState;
            var cardEffectsContainer =
                _sharedLogicCore.Context.CardEffectsModule.CardEffectsFactory.GetContainer(cardState);

            // The int casts truncate the container's values, so a power of 12.7 is shown as 12.
            ViewModel = new CardContext(this)
            {
                Name = _cardDef.Name,
                SetName = _cardDef.GroupId,
                CardPower = (int) cardEffectsContainer.Power,
                CardTypeIcon = _cardDef.Type.ToString(),
                CardIcon = _cardDef.Icon,
                Interactable = false,
                IsEquipped = false,
                AdditionalInfo = string.Empty,
                IsMoneyCard = false,
                GroupId = _cardDef.GroupId,
                Attack = (int) cardEffectsContainer.Attack,
                Protection = (int) cardEffectsContainer.Protection,
                CardRarity = _cardDef.Rarity,
                HideCard = false,
                ShowCopies = cardState.Quantity > 1,
                CopiesAmount = cardState.Quantity
            };

            // Runs after ViewModel exists, because it writes into it.
            UpdateCardProgress();
        }

        public void UpdateCardProgress()
        {
            // Reads the current state by id instead of the one passed at init, so quantity changes
            // since then are counted. A card that is not owned is treated as quantity 0.
            var cardState = _sharedLogicCore.Context.ItemCardModule.GetCardStateById(_cardId);
            if (cardState == null)
            {
                cardState = new ItemCardState {Id = _cardId, Quantity = 0};
            }

            var qInfo = _sharedLogicCore.Context.ItemCardModule.GetQuantityToLvlUp(cardState);
            ViewModel.CardProgress = qInfo.Current;
            ViewModel.ToLvlUp = qInfo.ToLevelUp;
            // Example: 3 of 5 gives 0.6. If ToLevelUp is 0, the float division gives infinity or
            // NaN instead of throwing.
            ViewModel.UpgradeRatio = (float) qInfo.Current / qInfo.ToLevelUp;

            // Reaching the level-up threshold sends the quest check command. This happens on every
            // call while the threshold is met.
            if (qInfo.Current >= qInfo.ToLevelUp)
            {
                SendCommandCheckQuestMaxUpgradeEquip();
            }
        }

        private void SendCommandCheckQuestMaxUpgradeEquip()
        {
            Debug.LogWarning("SendCommandCheckQuestMaxUpgradeEquip");
            _commandProcessor.ExecuteCommand(new CommandCheckQuestMaxUpgradeEquip(), null);
        }

        /// <summary>
        /// Shows the stats this card would have at the given quantity. It then shows the power of
        /// the card equipped in the same slot type, or 0 if that slot is empty.
        /// </summary>
        public void SetEquivalentStats(int quantity)
        {
            var cardEffectsContainer =
                _sharedLogicCore.Context.CardEffectsModule.CardEffectsFactory.GetContainer(_cardId, quantity);

            ViewModel.CardPower = (int) cardEffectsContainer.Power;
            ViewModel.Attack = (int) cardEffectsContainer.Attack;
            ViewModel.Protection = (int) cardEffectsContainer.Protection;

            var equippedCard = _sharedLogicCore.Context.ItemCardModule.GetEquippedCardDefByType(_cardDef.Type);

            if (equippedCard == null)
            {
                ViewModel.EquippedCardPower = 0;
                return;
            }

            // The equipped card's current state is fetched from the owned cards before its power
            // is computed.
            var cardId = _sharedLogicCore.Context.ItemCardModule.GetEquippedCardIdByType(equippedCard.Type);
            var cardState =
                CardUtils.GetCardState(cardId, _sharedLogicCore.Context.ItemCardModule.OwnedCards, _sharedLogicCore);

            cardEffectsContainer =
                _sharedLogicCore.Context.CardEffectsModule.CardEffectsFactory.GetContainer(cardState);
            ViewModel.EquippedCardPower = (int) cardEffectsContainer.Power;
        }

        private void InitAsMoneyCard(MoneyCard moneyCard)
        {
            ViewModel = new CardContext(this)
            {
                Name = null,

                CardTypeIcon = moneyCard.moneyType.ToString(),
                Interactable = false,
                IsEquipped = false,
                
                IsMoneyCard = true,
                MoneyValue = moneyCard.value,

                ShowCopies = false,
                IsHard = moneyCard.moneyType == MoneyType.HardMoney,
            };
        }

        /// <summary>
        /// The null-conditional invoke means a click with no subscribers does nothing.
        /// </summary>
        private void OnCardClick(CardModel obj)
        {
            CardClicked?.Invoke(obj);
        }

        [BindableMethod]
        public void OnClick()
        {
            OnCardClick(this);
        }
    }
}
