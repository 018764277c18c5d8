/*
 * Announces the revenue from a club mission in a message box. The header and button keys are
 * fixed, and the body shows the mission's name. After the base Execute has run, the matching
 * RevenueDef is handed to the window's MessageBoxRevenueScreen component. It serializes as a
 * CommandClubGiveRevenue holding both ids, which FencingNotificationQueue uses to rebuild this
 * type.
 */
using System;
using System.Linq;

namespace Fencing
{
    class ClubGiveRevenueNotification : FencingNotificationBase
    {
        private string _missionId;

        public ClubGiveRevenueNotification(string missionId, string revenueId)
        {
            _missionId = missionId;
            _revenueId = revenueId;
        }

        protected override void SetData()
        {
            // First throws InvalidOperationException if no club mission has this id. RevenueDef
            // below uses FirstOrDefault and yields null instead.
            var missionName = DefinitionsComponent.Defs.ClubMission.First( x => x.Id == _missionId).Name;
            _headerText = "club_mission_revenue_caption";
            _bodyText = missionName;
            _buttonA = "unlock_no";
            _buttonB = "unlock_yes";
        }

        private PestelLib.SharedLogic.Defs.RevenueDef RevenueDef => 
            DefinitionsComponent.Defs.Revenues.FirstOrDefault(x => x.Id == _revenueId);

        public override void Execute(Action onExecuted)
        {
            // _msgWindow is read only after base.Execute has run. SetRevenue receives null when no
            // revenue def matches _revenueId.
            base.Execute(onExecuted);
            var messageWindow = _msgWindow.GetComponent<MessageBoxRevenueScreen>();
            messageWindow.SetRevenue(RevenueDef);
        }

        public override object Serialize()
        {
            return new S.NotificationContainer()
            {
                CommandClubGiveRevenue = new S.CommandClubGiveRevenue()
                {
                    MissionId = _missionId,
                    RevenueId = _revenueId
                }
            };
        }
    }
}
