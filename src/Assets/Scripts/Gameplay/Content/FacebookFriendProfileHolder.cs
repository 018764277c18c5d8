/*
 * Supplies the data used to field a friend's sportsman as an AI opponent: appearance values come
 * from an assigned SportsmanState, combat actions come from the style definitions, and the AI
 * behavior is either picked at random by PvP skill tier or copied from a fixed campaign def.
 * Dependencies are injected in Start, so Banner, Settings and Behaviour must not be read before
 * then.
 */
using System.Linq;
using PestelLib.SharedLogicClient;
using UnityDI;
using UnityEngine;
using S;
using PestelLib.SharedLogic.Defs;

namespace Fencing {
	public class FacebookFriendProfileHolder : MonoBehaviour {

		public S.SportsmanState State;

		public S.PlayerChar Gender {
			get {
				// A Female character is reported as Male; every other value passes through
				// unchanged.
				return State.Character == S.PlayerChar.Female ? S.PlayerChar.Male : State.Character;
			}
		}

		public string Country {
			get {
				// A null or empty country falls back to the literal "rus".
				return string.IsNullOrEmpty(State.Country) ? "rus" : State.Country;
			}
		}

		public string Banner {
			get {
				// Prefers the current banner card id from the shared-logic banner module and falls
				// back to the country id when that is empty.
				return string.IsNullOrEmpty(_sharedLogicCore.Context.BannerModule.CurrentBannerCardId) ? Country : _sharedLogicCore.Context.BannerModule.CurrentBannerCardId;
			}
		}

		[Dependency]
		private DefinitionsComponent _definitions;
		[Dependency]
		private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;

		public AISettingsDef Settings {
			get {
				// First throws if no style has the state's CurrentStyleId, and each read rolls a
				// new random behavior.
				StyleDef style = _definitions.Defs.Styles.First(item => item.Id == State.CurrentStyleId);

				return new AISettingsDef {
					AttackAction = style.Attack,
					DefenceAction = style.Fient,
					SpecialAction = style.Defend,
					BehaviorPreset = GetAiBehavior()
				};
			}
		}

		private void Start() {
			ContainerHolder.Container.BuildUp(this);
		}

		private string GetAiBehavior() {
			int minPvpSkillLevel = _sharedLogicCore.Context.PlayerSkillModule.MinPvpSkillLevel;
			int maxPvpSkillLevel = _sharedLogicCore.Context.PlayerSkillModule.MaxPvpSkillLevel;
			// Random.Range with ints excludes the upper bound, so the +1 makes the max level
			// reachable: min 1 and max 3 picks 1, 2 or 3.
			int pvpSkill = Random.Range(minPvpSkillLevel, maxPvpSkillLevel + 1);

			AIBehaviorDef[] behaviors = _sharedLogicCore.Defs.AiBehaviorDefs.Where(x => x.Id.StartsWith(string.Format("pvp_tier_{0}", pvpSkill))).ToArray();
			// At least one def id must start with the tier prefix; with none, Range returns 0 and
			// indexing the empty array throws.
			int index = Random.Range(0, behaviors.Length);
			string aiBehaviorName = behaviors[index].Id;

			return aiBehaviorName;
		}

		public AIBehaviorDef Behaviour {
			get {
				// The returned behavior is a fresh copy of this fixed def, so setting CountryId
				// and BannerId leaves the shared definition untouched.
				AIBehaviorDef currentBehavior = _definitions.Defs.AiBehaviorDefs.First(x => x.Id == "CampaignTierC_1");

				AIBehaviorDef behavior = new AIBehaviorDef {
					Aggression = currentBehavior.Aggression,
					MinTimeInIdle = currentBehavior.MinTimeInIdle,
					MaxTimeInIdle = currentBehavior.MaxTimeInIdle,

					MinDefenceTime = currentBehavior.MinDefenceTime,
					MaxDefenceTime = currentBehavior.MaxDefenceTime,
					ChanceOfBlocking = currentBehavior.ChanceOfBlocking,

					ChanceToBeatOppAttack = currentBehavior.ChanceToBeatOppAttack,
					ChanceToProvokeOppAttack = currentBehavior.ChanceToProvokeOppAttack,
					AggressionWeight = currentBehavior.AggressionWeight,
					DefenceWeight = currentBehavior.DefenceWeight,

					MinDefenceDistance = currentBehavior.MinDefenceDistance,
					MaxDefenceDistance = currentBehavior.MaxDefenceDistance,

					ChanceCounterAttack = currentBehavior.ChanceCounterAttack,
					ChanceToUseSpecial = currentBehavior.ChanceToUseSpecial,
					IsTutorial = currentBehavior.IsTutorial,
					CountryId = Country,
					BannerId = Banner,
					IsCanMove = currentBehavior.IsCanMove,
					AntiSpamTimer = currentBehavior.AntiSpamTimer
				};

				return behavior;
			}
		}
	}
}
