/*
 * Welcomes the player on first entering the tower, using a manager screen built from the header
 * and body keys. Its own callback does nothing, so dismissal is handled by the inherited setup.
 */
using PestelLib.Localization;
using S;
using UI;

namespace Fencing
{
	public class MkTowerNotificationFirstTimeEntered : MkTowerNotification
	{
		public MkTowerNotificationFirstTimeEntered(TowerMessage messageType) : base(messageType)
		{
		}

		protected override void SetData()
		{
			_headerText = "tutorial_fight_basics_intro_caption";
			_bodyText = "welcome_tower";
		}

		protected override MessageBoxScreen CreateMessageBoxScreen()
		{
			return MessageBoxScreen.ShowManager(_headerText, _bodyText, () =>
			{
			}, "MessageBoxEventScreen");
		}
	}
}
