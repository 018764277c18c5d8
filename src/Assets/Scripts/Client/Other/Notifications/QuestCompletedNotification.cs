/*
 * Shows a completed quest together with its reward revenue. Style quests get a fixed header key,
 * and on the B button they open the style group screen at the style linked to the quest. Other
 * quests use their name as the header. Only the quest id is serialized.
 */
using System;
using System.Linq;
using PestelLib.SharedLogic.Defs;
using PestelLib.UI;
using S;
using UI;

namespace Fencing
{
	public class QuestCompletedNotification : FencingNotificationBase
	{
		private string _questId;
		private QuestDef _questDef;

		public QuestCompletedNotification(string questId)
		{
			_questId = questId;
			// Dictionary indexer: an unknown quest id throws KeyNotFoundException during
			// construction.
			_questDef = DefinitionsComponent.Defs.QuestsById[_questId];
		}

		protected override void SetData()
		{
			_headerText = _questDef.QuestClass == QuestClass.Style ? "style_unlocked_shortcut" : _questDef.Name;
			// The template gets the localized quest name as its first argument and the localized
			// description as its second.
			_bodyText = string.Format(LocalizationData.Get("quest_notification_description"), LocalizationData.Get(_questDef.Name), LocalizationData.Get(_questDef.Description));
			_buttonA = "unlock_no";
			_buttonB = "unlock_yes";
		}

		public override void Execute(Action onExecuted)
		{
			base.Execute(onExecuted);
			var revenueMsg = _msgWindow.GetComponent<MessageBoxRevenueScreen>();
			revenueMsg.SetRevenue(RevenueDef);
		}

		protected override MessageBoxScreen CreateMessageBoxScreen()
		{
			return MessageBoxRevenueScreen.ShowRevenueMessageBoxScreen("RewardSplashScreen");
		}

		protected override void OnButtonB()
		{
			base.OnButtonB();
			if (_questDef.QuestClass == QuestClass.Style)
			{
				_gui.Get<StylesGroupsScreen>().ShowFirstTimeGroup(StyleGroupDef.Id, GuiScreenType.Popup);
			}
		}

		private RevenueDef RevenueDef
		{
			get
			{
				var questDef = DefinitionsComponent.Defs.QuestsById[_questId];
				// First throws if no revenue has the quest's revenue id.
				return DefinitionsComponent.Defs.Revenues.First(x => x.Id == questDef.RevenueId);
			}
		}

		private StyleDef StyleGroupDef
		{
			get
			{
				// The first style whose QuestId is this quest, or null if there is none.
				return DefinitionsComponent.Defs.Styles.FirstOrDefault(x => x.QuestId == _questId);
			}
		}
		
		public override object Serialize()
		{
			return new NotificationContainer
			{
				CommandQuestNotification = new CommandQuestNotification
				{
					QuestId = _questId
				}
			};
		}

	}
}
