/*
 * Turns ClubModule events into notifications on the NotificationManager passed to the constructor.
 * A completed mission is logged to the stats service and queued as a
 * ClubMissionCompletedNotification. Money received is logged as a club mission prize with its
 * revenue def and queued as a ClubGiveRevenueNotification. Injection happens before subscribing,
 * and Dispose removes both handlers.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using PestelLib.Localization;
using PestelLib.NotificationSystem;
using PestelLib.UI;
using S;
using UnityDI;

namespace Fencing
{
    [UsedImplicitly]
    public class ClubNotificationFactory : IDisposable
    {
        [Dependency] PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;
        [Dependency] IFencingStats _fencingStats;

        NotificationManager _notificationManager;

        public ClubNotificationFactory(NotificationManager notificationManager)
        {
            // BuildUp fills _sharedLogicCore and _fencingStats, and the subscriptions below need
            // the first of these.
            ContainerHolder.Container.BuildUp(this);
            _notificationManager = notificationManager;

            _sharedLogicCore.Context.ClubModule.OnMissionCompleted += OnMissionCompleted;
            _sharedLogicCore.Context.ClubModule.OnMoneyReceived += OnGiveRevenue;
        }

        private void OnMissionCompleted(string missionId)
        {
            _fencingStats.LogCompletedMission();
            _notificationManager.AddNotification(new ClubMissionCompletedNotification(missionId));
        }

        private void OnGiveRevenue(string missionId, string revenueId)
        {
            // The stats call gets null for the def when no revenue has this id. The notification
            // is still queued.
            _fencingStats.LogGetPrize(
                RevenueType.ClubMission,
                _sharedLogicCore.Defs.Revenues.FirstOrDefault(x => x.Id == revenueId)
            );

            _notificationManager.AddNotification(new ClubGiveRevenueNotification(missionId, revenueId));
        }

        public void Dispose()
        {
            _sharedLogicCore.Context.ClubModule.OnMissionCompleted -= OnMissionCompleted;
            _sharedLogicCore.Context.ClubModule.OnMoneyReceived -= OnGiveRevenue;
        }
    }
}
