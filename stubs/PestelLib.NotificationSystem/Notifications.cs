// Stand-in for the maker's framework (PestelLib.NotificationSystem): notifications wait in a queue and are shown one after another.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PestelLib.NotificationSystem
{
    public interface INotificationBase
    {
        // The notification as the data that stores it (for the player's saved state).
        object Serialize();

        // Shows the notification; onExecuted is called when the player is done with it.
        void Execute(Action onExecuted);
    }

    public class NotificationsQueue
    {
        private readonly Queue<INotificationBase> _queue = new Queue<INotificationBase>();

        public virtual void AddNotification(INotificationBase notification)
        {
            _queue.Enqueue(notification);
        }

        // The next notification to show, taken off the queue (null when none).
        public virtual INotificationBase GetNotification()
        {
            return _queue.Count > 0 ? _queue.Dequeue() : null;
        }
    }

    public class NotificationManager : MonoBehaviour
    {
        protected NotificationsQueue Queue;

        public bool IsShowingNotifications { get; private set; }

        protected virtual void Awake()
        {
            InitQueue();
        }

        protected virtual void InitQueue()
        {
            Queue = new NotificationsQueue();
        }

        public void AddNotification(INotificationBase notification)
        {
            if (Queue == null)
            {
                InitQueue();
            }
            Queue.AddNotification(notification);
        }

        // Shows the queued notifications in order, the next one when the player is done with the last.
        public virtual void ShowNotifications()
        {
            if (IsShowingNotifications || Queue == null)
            {
                return;
            }
            INotificationBase notification = Queue.GetNotification();
            if (notification == null)
            {
                return;
            }
            IsShowingNotifications = true;
            notification.Execute(() =>
            {
                IsShowingNotifications = false;
                ShowNotifications();
            });
        }
    }
}
