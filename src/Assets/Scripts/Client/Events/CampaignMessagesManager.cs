/*
 * Turns campaign message events into queued notifications. Each public method asks the campaign
 * module for the unreceived events of one trigger type and level. If any exist, it passes them to
 * AddEventMessages, which queues one notification per event and, unless told not to, shows the
 * queue at once. Events whose definition is not repeatable are reported as received through a
 * command. The bool results tell callers whether anything was queued.
 */
using System.Collections.Generic;
using S;
using PestelLib.SharedLogicClient;
using PestelLib.Utils;
using Fencing;
using PestelLib.NotificationSystem;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.Localization;
using UnityDI;
using UnityEngine;
using PestelLib.UI;

namespace Fencing
{
    class CampaignMessagesManager : InitableMonoBehaviour
    {
        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        [Dependency]
        private FencingNotificationManager _notificationManager;

        [Dependency]
        private CommandProcessor _commandProcessor;

        [Dependency]
        private IFencingStats _fencingStats;

        [Dependency]
        private Gui _gui;

        /// <summary>
        /// Creates the notification, then looks up its definition; the dictionary indexer throws
        /// KeyNotFoundException for an unknown id, and that happens before anything is queued.
        /// </summary>
        private void OnMessageEvent(string messageId, NotificationMessageType messageType, EloRatingGameResult gameResult, string modelId)
        {
            var notification = new MessageEventNotification(messageId, messageType, gameResult, modelId);
            var messageEventsMessage = _sharedLogicCore.Defs.MessageEventsById[messageId];
            _notificationManager.AddNotification(notification);
            // Only non-repeatable events send the received command; repeatable ones are queued
            // without it.
            if (!messageEventsMessage.IsRepeatable)
            {
                _commandProcessor.ExecuteCommand(new CommandMessageEventReceived { MessageEventId = messageId });
            }
        }

        private void AddEventMessages(
            List<MessageEventDef> availableMessageEvents,
            NotificationMessageType notificationMessageType,
            EloRatingGameResult gameResult,
            string args,
            bool showNotifications = true)
        {
            for (var index = 0; index < availableMessageEvents.Count; index++)
            {
                NotificationMessageType thisType = notificationMessageType;
                // Every event except the last is queued as OpenEvent, and only the last gets the
                // caller's type; for example, three events with EventReward give OpenEvent,
                // OpenEvent, EventReward, while a single event keeps EventReward.
                if (index < availableMessageEvents.Count - 1)
                {
                    thisType = NotificationMessageType.OpenEvent;
                }
                OnMessageEvent(
                    availableMessageEvents[index].Id,
                    thisType,
                    gameResult,
                    args);
            }

            // When this is false, the notifications stay queued until something else calls
            // ShowNotifications.
            if (showNotifications)
            {
                _notificationManager.ShowNotifications();
            }
        }

        /// <summary>
        /// Queues before-battle events for an event context as StartFight, with the context id as
        /// model id, but does not show them yet.
        /// </summary>
        public bool ShowOnStartFigthEventMesssages(CampaignMMXEventContext state)
        {
            List<MessageEventDef> availableMessageEvents;
            if (_sharedLogicCore.Context.CampaignModule.HasUnreceivedMessageEvents(
                    state.Id,
                    MessageEventTriggerType.BeforeBattle,
                    out availableMessageEvents))
            {
                AddEventMessages(
                    availableMessageEvents,
                    NotificationMessageType.StartFight,
                    EloRatingGameResult.None,
                    state.Id,
                    false);
                return true;
            }
            return false;
        }

        public bool ShowAfterBattelMessages(string levelId, EloRatingGameResult result)
        {
            List<MessageEventDef> availableMessageEvents;
            // Every result other than Win, including None, uses the defeat trigger.
            var triggerType = result == EloRatingGameResult.Win
                ? MessageEventTriggerType.AfterBattleVictory
                : MessageEventTriggerType.AfterBattleDefeat;
            if (_sharedLogicCore.Context.CampaignModule.HasUnreceivedMessageEvents(
                    levelId,
                    triggerType,
                    out availableMessageEvents))
            {
                AddEventMessages(
                    availableMessageEvents,
                    NotificationMessageType.EventReward,
                    result,
                    null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Queues OnEventOpen events silently and reports nothing back.
        /// </summary>
        public void AddEventMessageOpenEventToNotificationQueue(string levelId)
        {
            List<MessageEventDef> availableMessageEvents;
            if (_sharedLogicCore.Context.CampaignModule.HasUnreceivedMessageEvents(
                levelId,
                MessageEventTriggerType.OnEventOpen,
                out availableMessageEvents))
            {
                AddEventMessages(
                    availableMessageEvents,
                    NotificationMessageType.OpenEvent,
                    EloRatingGameResult.None,
                    null,
                    false);
            }
        }

        /// <summary>
        /// Queues before-round events with the Tutorial type and shows them immediately.
        /// </summary>
        public bool ShowPreRoundMessages(string leveiId)
        {
            List<MessageEventDef> availableMessageEvents;
            if (_sharedLogicCore.Context.CampaignModule.HasUnreceivedMessageEvents(
                    leveiId,
                MessageEventTriggerType.BeforeRound,
                    out availableMessageEvents))
            {
                AddEventMessages(
                    availableMessageEvents,
                    NotificationMessageType.Tutorial,
                    EloRatingGameResult.None,
                    null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same trigger as ShowOnStartFigthEventMesssages but shows the queue immediately
        /// and passes levelId as the model id.
        /// </summary>
        public bool ShowMessageOnStartBattel(string levelId)
        {
            List<MessageEventDef> availableMessageEvents;
            if (_sharedLogicCore.Context.CampaignModule.HasUnreceivedMessageEvents(
                    levelId,
                    MessageEventTriggerType.BeforeBattle,
                    out availableMessageEvents))
            {
                AddEventMessages(
                    availableMessageEvents,
                    NotificationMessageType.StartFight,
                    EloRatingGameResult.None,
                    levelId);
                return true;
            }
            return false;
        }

        public void ShowEquipmentUpgradeWarning(System.Action onClosed, string descriptionId)
        {
            // onClosed is passed in two callback positions of Show, so the same action runs from
            // either of those paths.
            MessageBoxScreen.Show("common_warning", descriptionId, "common_yes", null, onClosed, null, onClosed);
        }
    }
}
