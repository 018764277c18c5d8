using System;
using System.Collections.Generic;

namespace Fencing
{
    public class AndroidNotification
    {
        private readonly UnityEngine.AndroidJavaClass _pluginClass = LocalNotification.GetJavaClass();
        private readonly List<PendingNotification> _scheduled = new List<PendingNotification>();

        public void SetNotificationsEnabled(bool isEnabled)
        {
            LocalNotification.SetNotificationsEnabled(_pluginClass, isEnabled);
        }

        public void SendNotification(int id, string text, long secondsDelay)
        {
            LocalNotification.SendNotificationWithDelay(_pluginClass, id, TimeSpan.FromSeconds(secondsDelay), string.Empty, text);
            _scheduled.Add(new PendingNotification { Id = id, Text = text, Time = DateTime.Now.AddSeconds(secondsDelay) });
        }

        public IEnumerable<PendingNotification> GetScheduledNotifications()
        {
            return new List<PendingNotification>(_scheduled);
        }

        public void ClearNotifications()
        {
            LocalNotification.CancelAllNotifications(_pluginClass);
            _scheduled.Clear();
        }
    }
}
