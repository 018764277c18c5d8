/*
 * Tells the player a tutorial move is available, finding the battle action tied to the property of
 * a campaign level's revenue. The header and body name the move and its slot. If the action is
 * missing or sits in a non-basic slot, an error is logged and the texts stay unset. This
 * notification cannot be serialized and returns null.
 */
using System;
using System.Linq;
using PestelLib.SharedLogic.Defs;
using S;
using UI;
using UnityEngine;

namespace Fencing
{
	public class TutorialAvailableNotification : FencingNotificationBase
	{
		private BattleActionDef _actionDef;

		public TutorialAvailableNotification(DefinitionsComponent defs, CampaignLevelDef levelDef)
		{
			// Uses the passed definitions rather than the injected field; First throws if the
			// level's revenue id is unknown.
			var revenueDef = defs.Defs.Revenues.First(x => x.Id == levelDef.RevenueId);
			_actionDef = defs.ActionDefs.FirstOrDefault(x => x.PropertyId == revenueDef.PropertyId);

			if (_actionDef == null)
			{
				#pragma warning disable 162 // Disable unreachable code warning
				Debug.LogError("Can't find action binded to tutorial " + levelDef.Id, null);
				#pragma warning restore 162
			}
		}

		protected override void SetData()
		{
			if (_actionDef == null)
			{
				return;
			}

			var description = LocalizationData.Get("tutorial_event_available_caption");
			var useCase = LocalizationData.Get("tutorial_event_available_description");
			var moveName = LocalizationData.Get(_actionDef.Name);
			string slotName = null;
			// Only Attack, Force and Defence get a slot label. Energy, Free and Instant log and
			// return before any text is set, and any other value throws.
			switch (_actionDef.Slot)
			{
				case BattleActionSlot.Attack:
					slotName = LocalizationData.Get("tutorial_event_attack_move");
					break;
				case BattleActionSlot.Force:
					slotName = LocalizationData.Get("tutorial_event_special_move");
					break;
				case BattleActionSlot.Defence:
					slotName = LocalizationData.Get("tutorial_event_defence_move");
					break;
				case BattleActionSlot.Energy:
				case BattleActionSlot.Free:
				case BattleActionSlot.Instant:
#pragma warning disable 162 // Disable unreachable code warning
					Debug.LogError("Trying to show tutorial notification for action " + _actionDef.Type + " which not basic action", null);
#pragma warning restore 162
					return;
				default:
					throw new ArgumentOutOfRangeException();
			}

			// The header template takes the move name; the body takes the slot label first and the
			// move name second.
			_headerText = string.Format(description, moveName);
			_bodyText = string.Format(useCase, slotName, moveName);
			_buttonA = LocalizationData.Get("unlock_no");
			_buttonB = LocalizationData.Get("unlock_yes");
		}

		public override object Serialize()
		{
#pragma warning disable 162 // Disable unreachable code warning
			Debug.LogError("Trying to serialize Tutorial notification. Is not allowed", null);
#pragma warning restore 162
			return null;
		}
	}
}
