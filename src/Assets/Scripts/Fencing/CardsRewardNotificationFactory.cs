/*
 * Turns card rewards from the shared-logic modules into notifications on the
 * FencingNotificationManager passed to the constructor. Card drops, shop card purchases and
 * completed compensations become RewardCardsNotification objects, and package drops become
 * BoosterNotification objects that keep their package type. Newly rewarded cards are also sent on
 * as a collect-equip check command. Dependencies must be injected before the constructor
 * subscribes to any event, and Dispose removes every handler the constructor added.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using UnityEngine;
using UnityDI;
using PestelLib.Localization;

namespace Fencing
{
    [UsedImplicitly]
    public class CardsRewardNotificationFactory : IDisposable
    {
        readonly FencingNotificationManager _notificationManager;

        [Dependency] PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;
        [Dependency] CommandProcessor _commandProcessor;

        public CardsRewardNotificationFactory(FencingNotificationManager notificationManager)
        {
            // Injection has to run first: the [Dependency] fields stay unset until BuildUp, and
            // every subscription below goes through _sharedLogicCore.
            ContainerHolder.Container.BuildUp(this);

            _notificationManager = notificationManager;

            // Each subscription here has a matching removal in Dispose; a handler left attached
            // would keep this object referenced by the module after the manager is destroyed.
            _sharedLogicCore.Context.CardDropModule.OnGiveReward += CreateNotification;
            _sharedLogicCore.Context.CardDropModule.EventGivePackage += CreateBoosterRewardNotification;
            _sharedLogicCore.Context.CardDropModule.EventNewCardsRewards += CheckQuestCollectEquip;

            _sharedLogicCore.Context.ShopCardsModule.OnCardsPurchased += CreateNotification;

            _sharedLogicCore.Context.CompensationModule.CompensationCompleted += CreateNotification;
        }

        private PestelLib.SharedLogic.Defs.Definitions Defs => _sharedLogicCore.Defs;

        /// <summary>
        /// Sends one command holding the item card def id of every card, in list order. Each card
        /// must have an Item with an ItemCardDef, or the lambda throws. An empty list still
        /// executes a command with no ids.
        /// </summary>
        private void CheckQuestCollectEquip(List<Card> cards)
        {
            var command = new S.CommandCheckCollectEquip();
            cards.ForEach(x => command.ItemCardsId.Add(x.Item.ItemCardDef.Id));
            _commandProcessor.ExecuteCommand(command);
        }

        public void Dispose()
        {
            _sharedLogicCore.Context.CardDropModule.OnGiveReward -= CreateNotification;
            _sharedLogicCore.Context.CardDropModule.EventGivePackage -= CreateBoosterRewardNotification;
            _sharedLogicCore.Context.ShopCardsModule.OnCardsPurchased -= CreateNotification;
            _sharedLogicCore.Context.CompensationModule.CompensationCompleted -= CreateNotification;

            _sharedLogicCore.Context.CardDropModule.EventNewCardsRewards -= CheckQuestCollectEquip;
        }

        /// <summary>
        /// Handlers with no screen state get RewardScreenState.None. A new notification object is
        /// built for every event.
        /// </summary>
        private void CreateNotification(List<Card> cards)
        {
            var notification = new RewardCardsNotification();
            notification.AddRewardCardsNotification(cards, S.RewardScreenState.None);
            _notificationManager.AddNotification(notification);
        }
        private void CreateNotification(List<Card> cards, S.RewardScreenState state)
        {
            var notification = new RewardCardsNotification();
            notification.AddRewardCardsNotification(cards, state);
            _notificationManager.AddNotification(notification);
        }

        /// <summary>
        /// The package type is carried into the notification, and its serialized form keeps it.
        /// FencingNotificationQueue rebuilds a container with a non-empty PackageType as a
        /// BoosterNotification again.
        /// </summary>
        private void CreateBoosterRewardNotification(List<Card> cards, string packageType)
        {
            var notification = new BoosterNotification();
            notification.AddRewardCardsNotification(cards, S.RewardScreenState.None, packageType);
            _notificationManager.AddNotification(notification);
        }
    }
}
