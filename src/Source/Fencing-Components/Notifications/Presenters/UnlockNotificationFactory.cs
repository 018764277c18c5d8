/*
 * Listens for locker unlocks from five sources (campaign, item cards, quests, club and player
 * identity), all routed to one handler. For every menu button tied to that locker and flagged to
 * show one, it adds an unlock-menu notification. Dispose removes the five subscriptions.
 */
using System;
using System.Linq;
using PestelLib.NotificationSystem;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class UnlockNotificationFactory : IDisposable
    {
        private readonly FencingNotificationManager _notificationManager;
        [Dependency] private SharedLogicCore _sharedLogicCore;

        private Definitions Defs => _sharedLogicCore.Defs;
        
        public UnlockNotificationFactory(FencingNotificationManager notificationManager, GameBBMediator gameMediator)
        {
            // Injection must come first because every subscription goes through the injected
            // shared logic core.
            ContainerHolder.Container.BuildUp(this);
            _sharedLogicCore.Context.CampaignModule.OnLockerUnlocked += LockerUnlocked;
            _sharedLogicCore.Context.ItemCardModule.LockerUnlocked += LockerUnlocked;
            _sharedLogicCore.Context.QuestModule.OnLockerUnlocked += LockerUnlocked;
            _sharedLogicCore.Context.ClubModule.OnLockerUnlocked += LockerUnlocked;
            _sharedLogicCore.Context.PlayerIdentity.OnLockerUnlocked += LockerUnlocked;
            _notificationManager = notificationManager;
        }

        public void Dispose()
        {
            // Skips unsubscribing when the core was never injected.
            if (_sharedLogicCore != null)
            {
                _sharedLogicCore.Context.CampaignModule.OnLockerUnlocked -= LockerUnlocked;
                _sharedLogicCore.Context.ItemCardModule.LockerUnlocked -= LockerUnlocked;
                _sharedLogicCore.Context.QuestModule.OnLockerUnlocked -= LockerUnlocked;
                _sharedLogicCore.Context.ClubModule.OnLockerUnlocked -= LockerUnlocked;
                _sharedLogicCore.Context.PlayerIdentity.OnLockerUnlocked -= LockerUnlocked;
            }
        }
        
        private void LockerUnlocked(string lockerId)
        {
            // Several buttons may share a locker, and each flagged one gets its own notification.
            // If no button matches, nothing is added.
            var buttons = Defs.MenuButtons.Where(x => x.LockerId == lockerId);
            foreach (var btn in buttons)
            {
                if (btn.HasNotification)
                {
                    _notificationManager.AddNotification(new UnlockMenuNotification(btn.Id));
                }
            }
        }
    }
}
