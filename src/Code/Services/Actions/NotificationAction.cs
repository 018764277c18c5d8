/*
 * Queue step that shows pending notifications and waits for them to finish. It injects its
 * dependencies inside Process and subscribes to the completion event. Then it either starts
 * showing notifications, keeps waiting if some are already showing, or finishes at once when
 * nothing is ready or showing.
 */
using UnityEngine;
using UnityDI;

namespace Fencing.ActionService
{
    public class NotificationAction : ActionBase
    {
        [Dependency] FencingNotificationManager _fencingNotificationManager;
        [Dependency] PestelLib.UI.Gui _gui;

        public override void Process()
        {
            ContainerHolder.Container.BuildUp(this);
            _fencingNotificationManager.ShowingNotificationsCompleted += OnShowingNotificationsCompleted;
            
            if (!_fencingNotificationManager.ReadyToShowNotifications)
            {
                if (!_fencingNotificationManager.IsShowingNotifications)
                {
                    OnShowingNotificationsCompleted();
                }
            }
            else
            {
                _fencingNotificationManager.ShowNotifications();
            }
        }

        public override void Dispose()
        {
            // This field is null until Process has run, since injection happens there, so a queued
            // action cleared before running has nothing to unsubscribe.
            if (_fencingNotificationManager != null)
            {
                _fencingNotificationManager.ShowingNotificationsCompleted -= OnShowingNotificationsCompleted;
            }
        }

        void OnShowingNotificationsCompleted()
        {
            Dispose();
            ActionQueueService.ProcessNextAction();
        }
    }
}
