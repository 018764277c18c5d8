// The game's shared logic: the notifications waiting for the client (kept in the state): the client adds one by executing
// its NotificationContainer, shows them in order and removes one by its index.
using System.Collections.Generic;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class NotificationModule : SharedLogicModule
    {
        public NotificationModule(SharedLogicCore core) : base(core)
        {
            Register<NotificationContainer>(AddNotification);
            Register<CommandRemoveNotificationToIndex>(RemoveAt);
        }

        public List<NotificationContainer> GetNotifications()
        {
            return State.Notifications;
        }

        public void AddNotification(NotificationContainer notification)
        {
            if (notification != null)
            {
                State.Notifications.Add(notification);
            }
        }

        private void RemoveAt(CommandRemoveNotificationToIndex command)
        {
            if (command.index >= 0 && command.index < State.Notifications.Count)
            {
                State.Notifications.RemoveAt(command.index);
            }
        }
    }
}
