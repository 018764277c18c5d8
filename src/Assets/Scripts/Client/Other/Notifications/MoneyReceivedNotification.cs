/*
 * Shows a received revenue. Its definition is looked up by id when the screen is set up, and the
 * buttons and callbacks are left to the base class. Only the revenue id is serialized.
 */
using System;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Utils;
using UI;
using UnityDI;

namespace Fencing
{
	internal class MoneyReceivedNotification : FencingNotificationBase
	{
		[Dependency]
		private SharedLogicCore _sharedLogicCore;

		public MoneyReceivedNotification(string revenueId)
		{
			// Fills _sharedLogicCore, which the revenue lookup in SetupMessageBoxScreen needs.
			ContainerHolder.Container.BuildUp(this);
			_revenueId = revenueId;
		}

		protected override void SetupMessageBoxScreen(MessageBoxScreen msgBox, Action onExecuted)
		{
			var revenueMsg = msgBox.gameObject.GetComponent<MessageBoxRevenueScreen>();
			revenueMsg.SetRevenue(RevenueUtils.GetRevenueDefById(_sharedLogicCore, _revenueId));
			base.SetupMessageBoxScreen(msgBox, onExecuted);
		}

		protected override void SetData()
		{
		}

		public override object Serialize()
		{
			return new S.NotificationContainer
			{
				CommandMoneyReceiveNotification = new S.CommandMoneyReceiveNotification
				{
					revenueId = _revenueId
				}
			};
		}
	}
}
