/*
 * Shows the prize for a PvP tournament step, with the reward taken from the step's revenue, which
 * RevenueDef looks up afresh on each access. On the B button, a revenue locker id that matches a
 * weapon, a banner or a customization opens the customization screen as a popup; otherwise only
 * the A handling runs. Only the step id is serialized.
 */
using System;
using System.Linq;
using PestelLib.SharedLogic.Defs;
using S;
using UI;
using UnityDI;

namespace Fencing
{
	public class PvpPrizeNotification : FencingNotificationBase
	{
		private readonly string _pvpTournamentStep;
		
		public PvpPrizeNotification(string pvpTournamentStep)
		{
			_pvpTournamentStep = pvpTournamentStep;
		}

		/// <summary>
		/// Each access runs both lookups, and either First throws if the step or its revenue is
		/// missing.
		/// </summary>
		private RevenueDef RevenueDef
		{
			get
			{
				var tournamentStep = DefinitionsComponent.Defs.TournamentSteps.First(x => x.Id == _pvpTournamentStep);
				return DefinitionsComponent.Defs.Revenues.First(x => x.Id == tournamentStep.RevenueId);
			}
		}

		protected override void SetData()
		{
			_headerText = "pvp_prize_caption";
			_bodyText = "pvp_prize_desc";
			_buttonA = "unlock_no";
			_buttonB = "unlock_yes";
		}

		/// <summary>
		/// Checks weapons, then banners, then customizations, and stops at the first match; a null
		/// or empty locker id matches none of them.
		/// </summary>
		protected override void OnButtonB()
		{
			var weaponDef = DefinitionsComponent.Defs.WeaponDefs.FirstOrDefault(x =>
				x.LockerId == RevenueDef.LockerId && !string.IsNullOrEmpty(RevenueDef.LockerId));
			if (weaponDef != null)
			{
				FocusOnPartInternal();
				return;
			}
			
			var bannerDef = DefinitionsComponent.Defs.Banners.FirstOrDefault(x =>
				x.LockerId == RevenueDef.LockerId && !string.IsNullOrEmpty(RevenueDef.LockerId));
			if (bannerDef != null)
			{
				FocusOnPartInternal();
				return;
			}

			var customizationDef = DefinitionsComponent.Defs.CustomizationDefs.FirstOrDefault(x =>
				x.LockerId == RevenueDef.LockerId && !string.IsNullOrEmpty(RevenueDef.LockerId));
			if (customizationDef != null)
			{
				FocusOnPartInternal();
				return;
			}
			
			base.OnButtonA();
		}

		private void FocusOnPartInternal()
		{
			_gui.Show<CustomizationScreen>(PestelLib.UI.GuiScreenType.Popup, false);
			OnButtonA();
		}

		public override void Execute(Action onExecuted)
		{
			base.Execute(onExecuted);
			// _msgWindow was set by the base Execute just above.
			var revenueMsg = _msgWindow.GetComponent<MessageBoxRevenueScreen>();
			revenueMsg.SetRevenue(RevenueDef);
		}

		protected override MessageBoxScreen CreateMessageBoxScreen()
		{
			return MessageBoxRevenueScreen.ShowRevenueMessageBoxScreen("RewardSplashScreen");
		}

		public override object Serialize()
		{
			return new NotificationContainer
			{
				CommandPvpPrizeNotification = new CommandPvpPrizeNotification
				{
					PvpTournamentStepId = _pvpTournamentStep
				}
			};
		}
	}
}
