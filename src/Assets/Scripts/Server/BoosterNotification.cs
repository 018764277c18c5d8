/*
 * Shows reward cards from a package on the BoosterRewardScreen, together with a reward screen
 * state and a package type. It is filled either directly from a card list or from a stored
 * CommandGetRewardCardsNotification. Serialize writes the same command into a
 * NotificationContainer, and the queue rebuilds a container with a non-empty PackageType as a
 * BoosterNotification again. Execute passes the completion callback to the screen.
 */
using System;
using System.Collections.Generic;
using PestelLib.NotificationSystem;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Entity;
using PestelLib.UI;
using S;
using UnityDI;

namespace Fencing
{
    public class BoosterNotification : INotificationBase
    {
        [Dependency] SharedLogicCore _sharedLogicCore;
        [Dependency] Gui _gui;

        private List<Card> _cards;
        private RewardScreenState _state;
        
        private string _packageType;

        public BoosterNotification()
        {
            // Injection comes first because rebuilding from a stored command creates ItemCard
            // objects from _sharedLogicCore.
            ContainerHolder.Container.BuildUp(this);

            _cards = new List<Card>();
        }

        public void AddRewardCardsNotification(List<Card> cards, RewardScreenState state, string packageType)
        {
            // The caller's list is stored by reference, so the notification and the caller share
            // it.
            _cards = cards;
            _state = state;
            _packageType = packageType;
        }

        public void AddRewardCardsNotification(CommandGetRewardCardsNotification serialized)
        {
            // Each stored CardState becomes one Card. An item card is built only when an item
            // state is present, and the soft and hard money states are passed on unchanged.
            if (_cards != null)
            {
                _cards.Clear();
                foreach (var c in serialized.rewardCards)
                {
                    // Both branches of each conditional give the same field, so these are simply
                    // the soft and the hard money card states.
                    var tempItemCardState = c.softMoneyCard != null ? c.softMoneyCard : c.softMoneyCard;
                    var tempHardCardState = c.hardMoneyCard != null ? c.hardMoneyCard : c.hardMoneyCard;
                    ItemCard item = null;
                    if (c.itemCardState != null)
                    {
                        item = new ItemCard(_sharedLogicCore, c.itemCardState.Id, c.itemCardState.Quantity);
                    }
                    var card = new Card(item, tempHardCardState, tempItemCardState);
                    _cards.Add(card);
                }
                _state = serialized.rewardScreenState;
                _packageType = serialized.PackageType;
            }
        }

        public object Serialize()
        {
            var command = new CommandGetRewardCardsNotification();
            // For each card the item state is reused, and the soft and hard parts become new
            // MoneyCard values with an explicit money type, or null when the card has none.
            foreach (var c in _cards)
            {
                var item = c.Item != null ? c.Item.ItemCardState : null;
                var tempSoftCardState = c.Soft != null ? new MoneyCard() { value = c.Soft.value, moneyType = MoneyType.SoftMoney } : null;
                var tempHardCardState = c.Hard != null ? new MoneyCard() { value = c.Hard.value, moneyType = MoneyType.HardMoney } : null;
                var card = new CardState() {itemCardState = item, hardMoneyCard = tempHardCardState, softMoneyCard = tempSoftCardState};
                command.rewardCards.Add(card);
            }
            command.rewardScreenState = _state;
            command.PackageType = _packageType;
            
            var notificationContainer = new S.NotificationContainer() { CommandGetRewardCardsNotification = command };
            return notificationContainer;
        }

        /// <summary>
        /// The screen receives onExecuted and decides when the notification counts as done.
        /// </summary>
        public void Execute(Action onExecuted)
        {
            var screen = _gui.Show<BoosterRewardScreen>();
            screen.Initialize(_cards, onExecuted, _state, _packageType);
        }
    }
}
