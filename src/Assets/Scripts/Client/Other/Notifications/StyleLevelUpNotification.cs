/*
 * Announces a style level-up. The reward panel gets a revenue definition built on the spot from
 * the style id. The B button opens the styles screen on that style as an overlay. Only the style
 * id is serialized.
 */
using System;
using System.Linq;
using PestelLib.SharedLogic.Defs;
using S;
using UI;

namespace Fencing
{
	public class StyleLevelUpNotification : FencingNotificationBase
	{
		private string _styleId;
		private StyleDef _desc;

		public StyleLevelUpNotification(string styleId)
		{
			_styleId = styleId;
			// First throws if no style has this id.
			_desc = DefinitionsComponent.Defs.Styles.First(x => x.Id == _styleId);
		}
		

		protected override void SetData()
		{
			_headerText = LocalizationData.Get("level_up_style_caption");
			// The key is built from the style id, so id "sabre" gives "sabre_leveled_up".
			_bodyText = string.Format(LocalizationData.Get(_desc.Id + "_leveled_up"));
			_buttonA = LocalizationData.Get("unlock_no");
			_buttonB = LocalizationData.Get("unlock_yes");
		}

		public override void Execute(Action onExecuted)
		{
			base.Execute(onExecuted);
			var revenueMsg = _msgWindow.GetComponent<MessageBoxRevenueScreen>();
			// Exists only for display: for style "sabre" the description key is
			// "revenue_style_description_sabre", and the icon is fixed.
			var dummyStyleRevenueDef = new RevenueDef
			{
				Description = "revenue_style_description_" + _desc.Id,
				Icon = "pve_mode_icon_2"
			};
			
			revenueMsg.SetRevenue(dummyStyleRevenueDef);
		}

		protected override void OnButtonB()
		{
			base.OnButtonA();
			_gui.Get<StylesGroupsScreen>().ShowFirstTimeStyle(_styleId, PestelLib.UI.GuiScreenType.Overlay);
		}

		public override object Serialize()
		{
			return new NotificationContainer
			{
				CommandStyleLevelUpNotification = new CommandStyleLevelUpNotification
				{
					StyleId = _styleId
				}
			};
		}
	}
}
