/*
 * Tells the player the tower is closed, on a screen with a Next button and the closed background.
 * Only the body text is set, so the header stays null.
 */
using System;
using PestelLib.Localization;
using S;
using UI;

namespace Fencing
{
	public class MkTowerNotificationClose : MkTowerNotification
	{
		public MkTowerNotificationClose(TowerMessage messageType) : base(messageType)
		{
		}

		protected override void SetData()
		{
			_bodyText = "close_tower";
		}

		/// <summary>
		/// Closes the window through the GUI and then reports completion, using the last Setup
		/// slot.
		/// </summary>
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
		
		protected override MessageBoxScreen CreateMessageBoxScreen()
		{
			return MessageBoxScreen.ShowMkTowerEvent(ButtonType.Next, BackgroundType.Closed);
		}
	}
}
