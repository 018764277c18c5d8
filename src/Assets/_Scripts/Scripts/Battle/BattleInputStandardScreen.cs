/*
 * Three-button input screen: UpdateInput fills the attack, special and defence slots from the
 * player's current actions, and clicks go to the base selection and movement methods.
 */
using UnityDI;

namespace Fencing
{
	/// <summary>
	/// Базовый класс для BattleActionScreen с 3-х кнопочным управлением
	/// </summary>
	public class BattleInputStandardScreen : BattleInputBaseScreen
	{
		[Dependency] private TutorialInfoDispatcher _tutorialInfoDispatcher;
		[Dependency] private GameBBMediator _gameBbMediator;

		public override void UpdateInput()
		{
			base.UpdateInput();

			ContainerHolder.Container.BuildUp(this);
			_viewModel.AttackAction = Player.GetSlotAction(S.BattleActionSlot.Attack).ViewModel;
			_viewModel.SpecAction = Player.GetSlotAction(S.BattleActionSlot.Special).ViewModel;
            _viewModel.DefenceAction = Player.GetSlotAction(S.BattleActionSlot.Defence).ViewModel;

			// On the first arena battle the pause dialog's exit is turned off; OnDisable turns it
			// back on.
			if (_gameBbMediator.IsInArena && _gameBbMediator.RoundLogic.IsFirstBattle())
			{
				IsExitEnabled = false;
			}
		}

		private bool IsVisibleSlotsContains(BattleAction act)
		{
			// Returns true when the action's slot is among RepertuarScreen.VisibleSlots.
			for (int i = 0; i < RepertuarScreen.VisibleSlots.Length; i++)
			{
				if (RepertuarScreen.VisibleSlots[i] == act.Def.Slot)
					return true;
			}

			return false;
		}

		public void ClickAction(int actionIndex)
		{
			SelectAction(actionIndex);
		}

		public void ClickLeft(bool press)
		{
			SelectBackward(press);
		}

		public void ClickRight(bool press)
		{
			SelectForward(press);
		}

		private void OnDisable()
		{
			IsExitEnabled = true;
		}
	}
}
