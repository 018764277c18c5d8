/*
 * Shows the result of a club mission in the coach-hit style message box. The constructor caches,
 * from the ClubModule, whether the mission succeeded and the mission's name key. SetData chooses
 * the body key from that result, and SetupMessageBoxScreen places the localized mission name into
 * the body. A failed mission is removed through a command and the club screen refreshed once the
 * box is shown. Serialize stores only the mission id, so the result and the name are read again
 * from the ClubModule when the queue rebuilds this notification.
 */
using System;
using PestelLib.Localization;
using PestelLib.SharedLogicClient;
using PestelLib.Utils;
using UnityDI;

namespace Fencing
{
    public class ClubMissionCompletedNotification : FencingNotificationBase
    {
        [Dependency] private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;
        [Dependency] private CommandProcessor _commandProcessor;

        private readonly string _missionId;
        private string _missionName;
        private readonly bool _result;

        public ClubMissionCompletedNotification(string missionId)
        {
            // BuildUp must run before the ClubModule lookups below, which go through the injected
            // _sharedLogicCore.
            ContainerHolder.Container.BuildUp(this);

            // The result is read once, here. A change in the module after construction does not
            // change the text or the removal in Execute.
            _result = _sharedLogicCore.Context.ClubModule.GetResult(missionId);
            _missionId = missionId;
            _missionName = _sharedLogicCore.Context.ClubModule.GetMissionName(_missionId);
        }

        protected override void SetupMessageBoxScreen(MessageBoxScreen msgBox, Action onExecuted)
        {
            // The description is left empty because the body is set by SetComplexDescription
            // below. Both callbacks reset the global timescale to 1 before reporting the
            // notification as done.
            msgBox.Setup(_headerText, string.Empty, null, null, null, () =>
            {
                TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Global, 1);
                onExecuted.Invoke();
            }, () =>
            {
                TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Global, 1);
                onExecuted.Invoke();
            });

            // The body key from SetData is used as the complex text, and the localized mission
            // name is its only argument.
            msgBox.SetComplexDescription(_bodyText, new object[] { string.Format(LocalizationData.Get(_missionName)) });
        }

        protected override MessageBoxScreen CreateMessageBoxScreen()
        {
            // The texts are empty here and filled in by SetupMessageBoxScreen, which receives this
            // screen.
            return MessageBoxScreen.ShowCoachHit(string.Empty, string.Empty, null, "MessageBoxEventScreen");
        }

        protected override void SetData()
        {
            _headerText = "club_mission_revenue_caption";
            _bodyText = _result ? "club_mission_notification" : "club_mission_revenue_fail";
        }

        public override void Execute(Action onExecuted)
        {
            base.Execute(onExecuted);
            // Only a failed mission is removed and the club screen refreshed. A successful one is
            // left unchanged here.
            if (!_result)
            {
                _commandProcessor.ExecuteCommand(new S.CommandRemoveClubMission() { MissionId = _missionId });
                _gui.Get<ClubScreen>().UpdateMission();
            }
        }

        public override object Serialize()
        {
            return new S.NotificationContainer()
            {
                CommandClubMissionCompletedNotification = new S.CommandClubMissionCompletedNotification()
                {
                    MissionId = _missionId
                }
            };
        }
    }
}
