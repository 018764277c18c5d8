/*
 * Writes the state text given at construction into the view model of the app loading screen, then
 * completes.
 */
using PestelLib.TaskQueueLib;
using PestelLib.UI;
using UnityDI;

namespace Fencing
{
	public class TaskShowStateLabel : Task
	{
		private string _state;

		public TaskShowStateLabel(string state)
		{
			_state = state;
		}

		public override void Run()
		{
			// Get is expected to return an existing loading screen; otherwise the next line has
			// nothing to write to.
			AppLoadingScreen screen = ContainerHolder.Container.Resolve<Gui>().Get<AppLoadingScreen>();
			screen.ViewModel.State = _state;
			OnComplete(this);
		}
	}
}
