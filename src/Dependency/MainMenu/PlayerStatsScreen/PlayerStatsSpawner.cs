/*
 * Makes sure the stats screen is shown as an attached screen whenever this object is enabled,
 * unless that screen already exists and is active.
 */
using PestelLib.UI;

using UnityDI;

using UnityEngine;

namespace Fencing
{
	public class PlayerStatsSpawner : MonoBehaviour
	{
		[Dependency] Gui _Gui;

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
		}

		private void OnEnable()
		{
			var playerStatsScreen = _Gui.Get<PlayerStatsScreen>();
			if (playerStatsScreen == null || !playerStatsScreen.gameObject.activeSelf)
				_Gui.Show<PlayerStatsScreen>(GuiScreenType.Attached, false, true, false);
		}
	}
}
