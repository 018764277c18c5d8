using System.Linq;

namespace Fencing
{
	public class BattleActionsTreeScreen : RepertuarScreen
	{
		protected override void OnEnable()
		{
			base.OnEnable();
			SelectTabWithTrainingAction();
		}

		protected override bool FilterPlayerActions(BattleAction action)
		{
			return true; // remove filter
		}

		/// <summary>
		/// Returns the index of the first activated action. First throws if none is activated, so
		/// the list must hold at least one.
		/// </summary>
		protected override int IndexOfSelectedAction(System.Collections.Generic.List<BattleAction> actions)
		{
			var indexOfSelectedAction =
				(from action in actions.Select((action, index) => new {action, index})
				where action.action.IsActivated
				select action).First();

			return indexOfSelectedAction.index;
		}

		// On auto-tutorial we should select Training / Атаки tab (in battle actions: attack, stance, defence, training),
		private void SelectTabWithTrainingAction()
		{
			ViewModel.Slots.SelectItem(0);
		}

		public override void GoBack()
		{
			// actions tree not a root screen, it should never be with reset (first will shown Repertuar Screen, on actions tree back)
			_Gui.Show<RepertuarScreen>(PestelLib.UI.GuiScreenType.MainMenuScreen, isOverride: false);
		}

		[BindableMethod]
		public void SelectAttack()
		{
			ViewModel.Slots.SelectItem(0);
		}

		[BindableMethod]
		public void SelectDefend()
		{
			// Slot tabs are indexed attack 0, special 1, defence 2, matching the indices
			// SelectAction uses.
			ViewModel.Slots.SelectItem(2);
		}

		[BindableMethod]
		public void SelectSpecial()
		{
			ViewModel.Slots.SelectItem(1);
		}
	}
}
