/*
 * Keeps notifications in an in-memory list while the app is in the foreground and hands them to
 * the Android notification implementation when the app pauses. On pause, entries still in the
 * future are scheduled with their remaining seconds and past ones are dropped. On resume, whatever
 * the implementation reports as scheduled replaces the list, keeping only future times, and the
 * implementation is then cleared. Start runs the resume path once, so the list must be created
 * before that call.
 */
using System;
using System.Collections.Generic;
using PestelLib.Log;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogicClient;
using UnityDI;
using UnityEngine;
using Random = System.Random;

namespace Fencing
{
    public class PendingNotification
    {
        public int Id;
        public string Title;
        public string Text;
        public DateTime Time;
    }
    
    public class PushNotificationsTracker : MonoBehaviour
    {
        [Dependency] private SharedTime _sharedTime;
        [Dependency] private CommandProcessor _commandProcessor;
        
        private List<PendingNotification> _pendingNotifications;
        private AndroidNotification _notificationImplementation;

        private void Start()
        {
            _pendingNotifications = new List<PendingNotification>();
            _notificationImplementation = new AndroidNotification();
            OnApplicationPause(false);
        }

        /// <summary>
        /// Stores an absolute due time of now plus the delay. The remaining delay is worked out
        /// again when the app pauses.
        /// </summary>
        public void SendNotification(int id, string text, long secondsDelay)
        {
            var notification = new PendingNotification
            {
                Id = id,
                Text = text,
                Time = DateTime.Now.AddSeconds(secondsDelay)
            };
            _pendingNotifications.Add(notification);
        }

        public void ClearNotifications()
        {
            _pendingNotifications.Clear();
            _notificationImplementation.ClearNotifications();
        }

        private void OnApplicationPause(bool isPause)
        {
            _notificationImplementation.SetNotificationsEnabled(isPause);
            if (isPause)
                ScheduleNotifications();
            else
                CacheNotifications();
        }

        private void ScheduleNotifications()
        {
            _notificationImplementation.ClearNotifications();
            var now = DateTime.Now;
            // Iterates backwards so that RemoveAt on expired entries does not shift items not yet
            // visited. The remaining delay is truncated to whole seconds, so 59.9 s becomes 59.
            for (var i = _pendingNotifications.Count - 1; i >= 0; i--)
            {
                var notification = _pendingNotifications[i];
                if (notification.Time > now)
                {
                    var offset = notification.Time - now;
                    _notificationImplementation.SendNotification(notification.Id, notification.Text,
                        (long) offset.TotalSeconds);
                }
                else
                {
                    _pendingNotifications.RemoveAt(i);
                }
            }
        }
        
        private void CacheNotifications()
        {
            var now = DateTime.Now;
            var scheduled = _notificationImplementation.GetScheduledNotifications();
            // When nothing is reported, the existing list is kept and the implementation is not
            // cleared.
            if (scheduled == null) return;
            
            var cached = new List<PendingNotification>(scheduled);
            _pendingNotifications.Clear();
            foreach (var notification in cached)
            {
                if (notification.Time > now)
                {
                    _pendingNotifications.Add(notification);
                }
            }
            _notificationImplementation.ClearNotifications();
        }
    }
}
