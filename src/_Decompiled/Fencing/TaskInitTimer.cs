/*
 * Resolves SharedTime from the container so it exists before later tasks, then completes.
 */
using PestelLib.ServerClientUtils;
using PestelLib.TaskQueueLib;
using UnityDI;

namespace Fencing
{
	public class TaskInitTimer : Task
	{
		public override void Run()
		{
			ContainerHolder.Container.Resolve<SharedTime>();
			OnComplete(this);
		}
	}
}
