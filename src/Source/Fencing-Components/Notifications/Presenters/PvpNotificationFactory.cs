/*
 * Subscribes to the PvP module's prize and tournament-change events for its lifetime and turns
 * each qualifying prize event into a PvP prize notification plus a stats entry. Dispose removes
 * both subscriptions. The notification manager comes from the constructor and the other services
 * by injection.
 */
using System;
using System.Linq;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using UnityDI;

namespace Fencing
{
    public class PvpNotificationFactory : IDisposable
    {
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private PestelLib.SharedLogic.Defs.Definitions _definitions;
        [Dependency] private IFencingStats _fencingStats;
        
        private PestelLib.NotificationSystem.NotificationManager _notificationManager;
        
        public PvpNotificationFactory(PestelLib.NotificationSystem.NotificationManager notificationManager)
        {
            ContainerHolder.Container.BuildUp(this);
            _notificationManager = notificationManager;
            _sharedLogicCore.Context.PvpModule.OnGetPrize += OnGetPrize;
            _sharedLogicCore.Context.PvpModule.OnChangeTournament += OnChangeTournament;
        }

        private void OnChangeTournament()
        {
        }

        public void Dispose()
        {
            _sharedLogicCore.Context.PvpModule.OnGetPrize -= OnGetPrize;
            _sharedLogicCore.Context.PvpModule.OnChangeTournament -= OnChangeTournament;
        }

        private void OnGetPrize(string tournamentStepId)
        {
            // Resolves the step definition, then its revenue. First throws
            // InvalidOperationException if either id has no match.
            var tournamentStepDef = _definitions.TournamentSteps.First(x => x.Id == tournamentStepId);
            var rev = _definitions.Revenues.First(x => x.Id == tournamentStepDef.RevenueId);
            // Only a revenue that unlocks no locker and grants no property produces a notification
            // and a stats log; other revenues are ignored here.
            if (string.IsNullOrEmpty(rev.LockerId) && string.IsNullOrEmpty(rev.PropertyId))
            {
                _notificationManager.AddNotification(new PvpPrizeNotification(tournamentStepId));
                _fencingStats.LogGetPrize(S.RevenueType.TournamentStep, rev);
            }
        }
    }
}
