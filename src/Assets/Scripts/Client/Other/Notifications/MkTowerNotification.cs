/*
 * Base for tower notifications. It records which tower message this is, closes the window and
 * reports completion from the single dismiss callback, and serializes only that message value.
 */
using System;
using PestelLib.Localization;
using S;
using UI;

namespace Fencing
{
	public abstract class MkTowerNotification : FencingNotificationBase
	{
		/// <summary>
		/// The only state Serialize stores, so a rebuilt notification gets just this value.
		/// </summary>
		protected TowerMessage MessageType;
		
		protected MkTowerNotification(TowerMessage messageType)
		{
			MessageType = messageType;
		}

		protected override void SetupMessageBoxScreen(MessageBoxScreen msgBox, Action onExecuted)
		{
			var gameObj = msgBox.gameObject;
			msgBox.Setup(
				_headerText,
				_bodyText,
				null,
				null,
				null,
				null,
				() =>
				{
					_gui.Close(gameObj);
					onExecuted();
				}
			);
		}

		public override object Serialize()
		{
			return new NotificationContainer
			{
				CommandMkTowerNotification = new CommandMkTowerNotification
				{
					TowerMessage = MessageType
				}
			};
		}
	}
}
