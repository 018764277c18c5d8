/*
 * Shows the app loading screen on the FadeUI layer through the injected GUI and completes as soon
 * as Show returns.
 */
using PestelLib.TaskQueueLib;
using PestelLib.UI;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class TaskShowLoadingScreen : Task
	{
		[Dependency]
		private Gui _gui;

		public override void Run()
		{
			Debug.Log("Starting loading screen!");
			ContainerHolder.Container.BuildUp(this);
			_gui.Show<AppLoadingScreen>(GuiScreenType.FadeUI);
			OnComplete(this);
		}
	}
}
