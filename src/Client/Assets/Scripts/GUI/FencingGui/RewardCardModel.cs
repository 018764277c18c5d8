/*
 * Reward entry for one received card. After injecting dependencies it builds the
 * RewardCardContext. For an item card it works out the quantity before and after the reward, asks
 * ItemCardModule for the resulting upgrades and flags whether the card is new or upgraded. An
 * upgrade also sends a quest check command.
 */
using System.Collections.Generic;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Modules;
using UnityDI;
using PestelLib.SharedLogicClient;
using PestelLib.SharedLogic.Entity;
using UnityEngine;
using Fencing.UI.Cards;

namespace Fencing
{
    public class RewardCardModel
    {
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private CommandProcessor _commandProcessor;

        public RewardCardModel(Card cardAddedCard)
        {
            // Injection must come first, because the item branch reads _sharedLogicCore and may
            // use _commandProcessor.
            ContainerHolder.Container.BuildUp(this);
            ViewModel = new RewardCardContext(this);

            // Non-item cards keep this empty list, so Upgrades is never null and IsNew and
            // IsUpgraded stay false.
            Upgrades = new List<UpgradeInfo>();

            CardAddedCard = cardAddedCard;
            if (cardAddedCard.Item != null)
            {
                // The main card is built from the same definition id with the added card's
                // quantity, and the upgrade card shows the added card itself.
                OwnedItemCard = new Card(_sharedLogicCore, cardAddedCard.Item.ItemCardDef.Id,
                    cardAddedCard.Item.ItemCardState.Quantity);
                ViewModel.MainCard = new CardModel(OwnedItemCard).ViewModel;
                ViewModel.UpgradeCard = new CardModel(cardAddedCard).ViewModel;
                var ownedCard = _sharedLogicCore.Context.ItemCardModule.GetCardStateById(cardAddedCard.Item.ItemCardDef.Id);
                // A card with no stored state counts as quantity 0.
                var ownedCardQuantity = ownedCard?.Quantity ?? 0;
                // The stored quantity is treated as already including the reward. For example, 7
                // owned after adding 3 gives prevQuantity 4, and CalculateUpgrades gets the range
                // 4 to 7.
                var prevQuantity = ownedCardQuantity - cardAddedCard.Item.ItemCardState.Quantity;
                Upgrades = _sharedLogicCore.Context.ItemCardModule.CalculateUpgrades(OwnedItemCard.Item.ItemCardDef.Id, prevQuantity, ownedCardQuantity);

                // New means the reward is the whole stack. With 3 owned and 3 added, prevQuantity
                // is 0.
                IsNew = ownedCardQuantity == cardAddedCard.Item.ItemCardState.Quantity;
                IsUpgraded = Upgrades.Exists(upgrade => upgrade.IsUpgraded );
                if (IsUpgraded)
                {
                    SendCommandCheckQuestUpgradeEquip();
                }
            }
            else
            {
                ViewModel.MainCard = new CardModel(cardAddedCard).ViewModel;
            }
        }

        private void SendCommandCheckQuestUpgradeEquip()
        {
            Debug.LogWarning("SendCommandCheckQuestUpgradeEquip");
            _commandProcessor.ExecuteCommand(new S.CommandCheckQuestUpgradeEquip());
        }

        public RewardCardContext ViewModel { get; }
        public Card CardAddedCard { get; }
        public Card OwnedItemCard { get; }

        public bool IsNew { get; }
        public bool IsUpgraded { get; }

        public List<UpgradeInfo> Upgrades { get; }
    }
}
