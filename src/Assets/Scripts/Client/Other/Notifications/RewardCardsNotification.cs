/*
 * Shows a set of reward cards on a dialog screen and saves them as card states. It implements the
 * notification interface directly, not through the shared base, so it injects its own
 * dependencies. Cards come either from live cards with a screen state or from a serialized
 * command. Serialize writes the form that the second overload reads back, so the pair makes a
 * round trip. The card reward screen receives onExecuted, so completion is left to that screen.
 */
using System;
using System.Collections.Generic;
using PestelLib.NotificationSystem;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Entity;
using PestelLib.UI;
using S;
using UI;
using UnityDI;
using ItemCardState = S.ItemCardState;
using MoneyCard = S.MoneyCard;

namespace Fencing
{
    public class RewardCardsNotification : INotificationBase
    {
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private PestelLib.UI.Gui _gui;
        private List<PestelLib.SharedLogic.Entity.Card> _cards;
        private RewardScreenState _state;

        public RewardCardsNotification()
        {
            ContainerHolder.Container.BuildUp(this);
            _cards = new List<PestelLib.SharedLogic.Entity.Card>();
        }

        public void AddRewardCardsNotification(List<PestelLib.SharedLogic.Entity.Card> cards, RewardScreenState state)
        {
            // Keeps the caller's list itself, not a copy, so changes on either side affect both,
            // including the Clear in the other overload.
            _cards = cards;
            _state = state;
        }

        public void AddRewardCardsNotification(S.CommandGetRewardCardsNotification serialized)
        {
            // A held list is cleared and then rebuilt card by card from the serialized states.
            if (_cards != null)
            {
                _cards.Clear();
                foreach (var card in serialized.rewardCards)
                {
                    var s = card.softMoneyCard ?? card.softMoneyCard;
                    var h = card.hardMoneyCard ?? card.hardMoneyCard;
                    PestelLib.SharedLogic.Entity.ItemCard itemCard = null;
                    if (card.itemCardState != null)
                    {
                        // Item cards are rebuilt from id and quantity through the shared logic
                        // core; a card with no item state gets a null item.
                        itemCard = new PestelLib.SharedLogic.Entity.ItemCard(_sharedLogicCore, card.itemCardState.Id,
                            card.itemCardState.Quantity);
                    }

                    var revenueCard = new PestelLib.SharedLogic.Entity.Card(itemCard, h, s);
                    _cards.Add(revenueCard);
                }

                _state = serialized.rewardScreenState;
            }
        }

        public object Serialize()
        {
            CommandGetRewardCardsNotification command = new CommandGetRewardCardsNotification();
            foreach (var card in _cards)
            {
                // Null when the card has no item, which leaves itemCardState empty in the saved
                // state.
                var itemState = card.Item?.ItemCardState;
                S.MoneyCard softson = null;
                S.MoneyCard hardson = null;
                // Each money part is saved only when present, tagged with the soft or hard money
                // type.
                if (card.Soft != null)
                {
                    softson = new S.MoneyCard()
                    {
                        value = card.Soft.value,
                        moneyType = MoneyType.SoftMoney
                    };
                }

                if (card.Hard != null)
                {
                    hardson = new S.MoneyCard()
                    {
                        value = card.Hard.value,
                        moneyType = MoneyType.HardMoney
                    };
                }

                command.rewardCards.Add(new S.CardState()
                {
                    itemCardState = itemState,
                    hardMoneyCard = hardson,
                    softMoneyCard = softson
                });
            }

            // The screen state is saved with the cards, so the rebuilt dialog gets the same state.
            command.rewardScreenState = _state;
            return new NotificationContainer()
            {
                CommandGetRewardCardsNotification = command
            };
        }

        public void Execute(Action onExecuted)
        {
            // Shown as a dialog; the screen gets onExecuted along with the cards and state.
            var cardRewardScreen = _gui.Show<CardRewardScreen>(GuiScreenType.Dialog, false);
            cardRewardScreen.ShowCards(_cards, onExecuted, _state);
        }
    }
}
