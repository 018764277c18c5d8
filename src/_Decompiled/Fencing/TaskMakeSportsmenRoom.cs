/*
 * Injects the sportsmen room and GUI, plays the "loading" sound through MasterAudio and completes
 * without waiting for the sound.
 */
using DarkTonic.MasterAudio;
using PestelLib.TaskQueueLib;
using PestelLib.UI;
using UnityDI;

namespace Fencing
{
	public class TaskMakeSportsmenRoom : Task
	{
		[Dependency]
		private SportsmenRoom _sportsmenRoom;

		[Dependency]
		private Gui _gui;

		public override void Run()
		{
			ContainerHolder.Container.BuildUp(this);
			MasterAudio.PlaySound("loading");
			OnComplete(this);
		}
	}
}
