/*
 * Announces that a PvP tournament is available and shows, as the reward, the revenue of the last
 * step listed for that tournament. Only the tournament id is serialized, and the definitions are
 * looked up again on each run.
 */
using System;
using System.Linq;
using PestelLib.SharedLogic.Defs;
using S;
using UI;
using UnityDI;

namespace Fencing
{
	internal class PvpChangeTournamentNotification : FencingNotificationBase
	{
		private string _pvpTournamentId;
		private TournamentDef tournamentDef;

		public PvpChangeTournamentNotification(string id)
		{
			_pvpTournamentId = id;
		}

		protected override void SetData()
		{
			// First throws if no tournament has the stored id.
			tournamentDef = DefinitionsComponent.Defs.Tournaments.First(x => x.Id == _pvpTournamentId);
			_headerText = "Pvp screen available key";
			// The localized template receives the localized tournament name as its only argument.
			_bodyText = string.Format(LocalizationData.Get("new_pvp_available_description"), LocalizationData.Get(tournamentDef.Name));
			_buttonA = LocalizationData.Get("unlock_no");
			_buttonB = LocalizationData.Get("unlock_yes");
		}

		public override void Execute(Action onExecuted)
		{
			// Must run first, since it creates the screen and sets the _msgWindow read next.
			base.Execute(onExecuted);
			var revenueMsg = _msgWindow.GetComponent<MessageBoxRevenueScreen>();
	
			// Last takes the final matching step in definition order and throws if the tournament
			// has no steps; the revenue lookup gives null when nothing matches.
			var lastStep = DefinitionsComponent.Defs.TournamentSteps.Last(x => x.TournamentId == _pvpTournamentId);
			var revenueDef = DefinitionsComponent.Defs.Revenues.FirstOrDefault(x => x.Id == lastStep.RevenueId);
			revenueMsg.SetRevenue(revenueDef);
		}

		protected override MessageBoxScreen CreateMessageBoxScreen()
		{
			return MessageBoxRevenueScreen.ShowRevenueMessageBoxScreen("CoachHintRevenueScreen");
		}
		
		public override object Serialize()
		{
			return new NotificationContainer
			{
				CommandPvpNewTournamentNotification = new CommandPvpNewTournamentNotification
				{
					TournamentId = _pvpTournamentId
				}
			};
		}
	}
}
