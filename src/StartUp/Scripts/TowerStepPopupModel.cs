/*
 * Backs the popup for one tower step, identified by a step id string. The constructor injects
 * dependencies and finds the step in the current tower state. It then fills the view-model's
 * revenue flags, image and right border from that state and from the step definitions. GiveRevenue
 * sends the collection command, marks the revenue taken locally, raises RevenueGetted and shows
 * notifications.
 */
using PestelLib.SharedLogicClient;
using S;
using System;
using UnityDI;

namespace Fencing
{
    internal class TowerStepPopupModel
    {
        public event Action RevenueGetted;
        public TowerStepPopupContext ViewModel { get; private set; }
        private string _index;

        private UnityEngine.GameObject _popUpGameObject;

        [Dependency] private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency] private FencingNotificationManager _fencingNotificationManager;
        [Dependency] private PestelLib.UI.Gui _gui;
        public TowerStepPopupModel(string index)
        {
            ContainerHolder.Container.BuildUp(this);

            ViewModel = new TowerStepPopupContext(this);
            _index = index;
            var inventoryState = _sharedLogicCore.Context.MkTowerModule.CurrentTowerState;
            var startGameData = inventoryState.Steps;
            var stepObj = startGameData.Find(x => x.StepId == _index);
            ViewModel.IsRevenueReady = stepObj.IsPassed;
            ViewModel.IsRevenueGetted = stepObj.IsRevenueGetted;
            // The effect shows only for a step that is passed and whose revenue is still
            // uncollected.
            ViewModel.IsShowEffect = stepObj.IsPassed && !stepObj.IsRevenueGetted;

            ViewModel.Image = _sharedLogicCore.Defs.TowerStepDefsById[index].Image;

            ViewModel.RightBorder = _sharedLogicCore.Defs.TowerStepDefsById[index].RightBorder;
        }
        [BindableMethod]
        public void GiveRevenue()
        {
            var command = new CommandGetTowerStepRevenue { stepId = _index };
            _commandProcessor.ExecuteCommand(command);
            // The flag is set right after the command without rereading state. Listeners run
            // before the notifications show.
            ViewModel.IsRevenueGetted = true;
            RevenueGetted?.Invoke();
            _fencingNotificationManager.ShowNotifications();
        }
    }
}
