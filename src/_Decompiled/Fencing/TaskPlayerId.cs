/*
 * Injects the shared logic and the stats service, sends the current user id from the shared-logic
 * queries to stats, writes it to the Unity log and completes.
 */
using PestelLib.SharedLogic;
using PestelLib.TaskQueueLib;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class TaskPlayerId : Task
	{
		[Dependency]
		private SharedLogicCore _sharedLogicCore;

		[Dependency]
		private IFencingStats _fencingStats;

		public override void Run()
		{
			ContainerHolder.Container.BuildUp(this);
			LogPlayer(_sharedLogicCore.Context.Queries.UserId);
			Debug.Log("Proccess logged is success. PlayerId: " + _sharedLogicCore.Context.Queries.UserId);
			OnComplete(this);
		}

		private void LogPlayer(int userId)
		{
			_fencingStats.LogPlayerId(userId);
		}
	}
}
