/*
 * Notification announcing that a menu button has been unlocked, identified only by its menu id,
 * which is also all it serializes. Its text comes from the menu button definition. Choosing button
 * B opens the PvP or Club screen when the id matches.
 */
using System;
using System.Linq;
using PestelLib.SharedLogic;

namespace Fencing
{
    public class UnlockMenuNotification : FencingNotificationBase
    {
        private string _menuId;

        public UnlockMenuNotification(string menuId)
        {
            _menuId = menuId;
        }

        protected override void SetData()
        {
            var menuBtn = DefinitionsComponent.Defs.MenuButtons.First(x => x.Id == _menuId);
            // Stores keys rather than localized strings, so an id of "Pvp" gives the header
            // "Pvp_shortcut".
            _headerText = menuBtn.Id + "_shortcut";
            _bodyText = menuBtn.Description;
            _buttonA = "unlock_no";
            _buttonB = "unlock_yes";
        }

        public override void Execute(Action onExecuted)
        {
            base.Execute(onExecuted);

            // Runs after the base Execute and fills the revenue panel with the button's icon and
            // locker id, plus the body text set in SetData.
            var msgWnd = _msgWindow.GetComponent<MessageBoxRevenueScreen>();
            var menuBtn = DefinitionsComponent.Defs.MenuButtons.FirstOrDefault(x => x.Id == _menuId);
            var rev = new PestelLib.SharedLogic.Defs.RevenueDef
            {
                Icon = menuBtn.Icon,
                Description = _bodyText,
                LockerId = menuBtn.LockerId
            };
            msgWnd.SetRevenue(rev);
        }

        protected override void OnButtonB()
        {
            base.OnButtonB();

            switch (_menuId)
            {
                case "Pvp":
                    PvpScreen.Show();
                    break;
                case "Club":
                    ClubScreen.Show();
                    break;
            }
        }

        public override object Serialize() => new S.NotificationContainer
        {
            CommandMenuUnlockNotification = new S.CommandMenuUnlockNotification
            {
                menuId = _menuId
            }
        };
    }
}
