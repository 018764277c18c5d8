/*
 * Runs CommandProcessStateVersion once through the injected command processor and completes as
 * soon as that call returns.
 */
using PestelLib.SharedLogic;
using PestelLib.SharedLogicClient;
using PestelLib.TaskQueueLib;
using S;
using UnityDI;

namespace Fencing
{
	public class TaskProcessStateVersion : Task
	{
		[Dependency]
		private SharedLogicCore _sharedLogicCore;

		[Dependency]
		private CommandProcessor _commandProcessor;

		public override void Run()
		{
			ContainerHolder.Container.BuildUp(this);
			_commandProcessor.ExecuteCommand(new CommandProcessStateVersion());
			OnComplete(this);
		}
	}
}
