/*
 * Spawns both fencers from one Resources prefab named AISportsman, at the same height and depth.
 * The player goes at x -1.5 rotated 90 degrees to face +x, and the opponent at x 1.5 rotated 270
 * degrees to face -x, so they face each other. Each copy gets its own tag, name and components:
 * human movement and UI for the player, AI movement with a Normal brain for the opponent.
 */
using PestelLib.TaskQueueLib;
using UnityEngine;

namespace Fencing
{
	public class TaskMakePlayers : Task
	{
		public override void Run()
		{
			// Resources.Load returns null if no prefab has this name, and Instantiate then throws.
			GameObject sportsmanPrefab = Resources.Load<GameObject>("AISportsman");
			MakePlayer(sportsmanPrefab);
			MakeOpponent(sportsmanPrefab);
			OnComplete(this);
		}

		private static void MakePlayer(GameObject sportsmanPrefab)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(sportsmanPrefab, new Vector3(-1.5f, 0.755f, 0.518f), Quaternion.Euler(0f, 90f, 0f));
			gameObject.tag = "Player";
			gameObject.name = "Player";
			gameObject.AddComponent<PlayerMovement>();
			Player player = gameObject.AddComponent<Player>();
			player.IsMainPlayer = true;
			player.Priority = -1;
			gameObject.AddComponent<PlayerMovementUI>();
			gameObject.AddComponent<SportsmanCustomization>();
			gameObject.AddComponent<ShadowProjectorAligner>();
		}

		private void MakeOpponent(GameObject sportsmanPrefab)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(sportsmanPrefab, new Vector3(1.5f, 0.755f, 0.518f), Quaternion.Euler(0f, 270f, 0f));
			// Unity throws when assigning a tag that is not defined in the tag list, so "Opponent"
			// must exist there.
			gameObject.tag = "Opponent";
			gameObject.name = "Opponent";
			gameObject.AddComponent<AIMovement>();
			AISportsman aiSportsman = gameObject.AddComponent<AISportsman>();
			aiSportsman.BrainMode = AIMode.Normal;
			aiSportsman.Priority = -1;
			gameObject.AddComponent<SportsmanCustomizationAI>();
		}
	}
}
