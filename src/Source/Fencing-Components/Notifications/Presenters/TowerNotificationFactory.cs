/*
 * Maps tower module events to tower notifications, each with its own message id. A win adds a
 * first-time-finished notification carrying the mode, a loss adds a failed notification, and
 * completion adds a closed notification. The subscriptions last from construction until Dispose.
 */
using System;
using PestelLib.SharedLogic;
using PestelLib.SharedLogicClient;
using UnityDI;

namespace Fencing
{
    public class TowerNotificationFactory : IDisposable
    {
        [Dependency] private SharedLogicCore _sharedLogicCore;

        private PestelLib.NotificationSystem.NotificationManager _notificationManager;

        /// <summary>
        /// Injection comes first because the subscriptions below read the injected core's context.
        /// </summary>
        public TowerNotificationFactory(PestelLib.NotificationSystem.NotificationManager notificationManager)
        {
            ContainerHolder.Container.BuildUp(this);
            _notificationManager = notificationManager;
            // The three handlers subscribed here are the same three removed in Dispose. The lost
            // handler does not use its mode argument.
            _sharedLogicCore.Context.MkTowerModule.TowerWon += OnTowerWon;
            _sharedLogicCore.Context.MkTowerModule.TowerLost += OnTowerLost;
            _sharedLogicCore.Context.MkTowerModule.TowerCompleted += OnTowerClose;
        }

        private void OnTowerWon(S.MkTowerMode mode)
        {
            _notificationManager.AddNotification(
                new MkTowerNotificationFirstTimeFinished(S.TowerMessage.TowerFirstTimeFinishedId,mode));
        }

        private void OnTowerLost(S.MkTowerMode mode)
        {
            _notificationManager.AddNotification(
                new MkTowerNotificationFailed(S.TowerMessage.TowerFailedId));
        }

        private void OnTowerClose()
        {
            _notificationManager.AddNotification(
                new MkTowerNotificationClose(S.TowerMessage.TowerClosedId));
        }

        private void OnFirstTimeEntered()
        {
            _notificationManager.AddNotification(
                new MkTowerNotificationFirstTimeEntered(S.TowerMessage.TowerFirstTimeEnteredId));
        }

        public void Dispose()
        {
            _sharedLogicCore.Context.MkTowerModule.TowerWon -= OnTowerWon;
            _sharedLogicCore.Context.MkTowerModule.TowerLost -= OnTowerLost;
            _sharedLogicCore.Context.MkTowerModule.TowerCompleted -= OnTowerClose;
        }
    }
}
