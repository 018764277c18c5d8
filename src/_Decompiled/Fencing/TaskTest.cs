/*
 * Does nothing but complete at once when run.
 */
using PestelLib.TaskQueueLib;

namespace Fencing
{
	public class TaskTest : Task
	{
		public override void Run()
		{
			OnComplete(this);
		}
	}
}
