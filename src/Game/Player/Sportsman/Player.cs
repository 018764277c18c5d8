/*
 * Local player's sportsman, whose gender, style and opened actions are read from the shared-logic
 * context rather than held locally. Changes to gender and to active actions are sent as commands
 * through the CommandProcessor, and then the local action lists are rebuilt from the updated
 * queries. Style changes trigger the same rebuild through the OnStyleChanged subscription made in
 * Init and removed in OnDestroy.
 */
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicClient;
using UnityDI;
using UnityEngine;
using S;

namespace Fencing {
	public class Player : Sportsman {
		[Dependency]
		private CommandProcessor _commandProcessor;
		[Dependency]
		private DefinitionsComponent _defs;
		[Dependency]
		private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;

		public SportsmanCustomization Customization { get; private set; }

		public override void Init() {
			// Injection runs first so the dependency fields are set before the code below reads
			// them.
			ContainerHolder.Container.BuildUp(this);
			base.Init();

			ViewModel.Name = _sharedLogicCore.Context.PlayerIdentity.PlayerName ?? "Player";
			_sharedLogicCore.Context.StyleModule.OnStyleChanged += UpdateOpenedActions;

			// A Female gender is replaced with Male through SetGender, which also issues a
			// CommandSetGender.
			if (GetGender() == S.PlayerChar.Female) {
				SetGender(S.PlayerChar.Male);
			}
			OverrideStyle(_sharedLogicCore.Context.StyleModule.CurrentStyleId);

			Customization = GetComponent<SportsmanCustomization>();
		}

		private void OnDestroy() {
			_sharedLogicCore.Context.StyleModule.OnStyleChanged -= UpdateOpenedActions;
		}

		protected override void SetupRepertuar() {
			foreach (var battleAction in OpenedActions) {
				battleAction.Owner = this;
			}
		}

		public override void PrepareForBattle() {
			base.PrepareForBattle();
			// Opened actions go to the front of the list, so GetSlotAction, which returns the
			// first match, prefers them.
			BattleActions.InsertRange(0, OpenedActions);
		}

		protected virtual bool IsActionValidForRepertuar(BattleActionDef def) {
			return def.IsInitialAction;
		}
		
		public override BattleAction GetSlotAction(S.BattleActionSlot slot) {
			for (int i = 0; i < BattleActions.Count; i++) {
				BattleAction action = BattleActions[i];
				S.BattleActionType option = S.BattleActionType.Attack0;
				switch (slot) {
				case S.BattleActionSlot.Attack:
					option = BattleStyleGroupDef.Attack;
					break;
				case S.BattleActionSlot.Fient:
					option = BattleStyleGroupDef.Fient;
					break;
				case S.BattleActionSlot.Defend:
					option = BattleStyleGroupDef.Defend;
					break;
				}
				// Attack0 serves as the no-mapping marker. For slots other than Attack, Fient and
				// Defend, the first activated action assigned to that slot is returned instead.
				if (option != S.BattleActionType.Attack0) {
					if (action.Type == option) {
						return BattleActions[i];
					}
				} else if (action.IsActivated && action.Def.Slot == slot) {
					return BattleActions[i];
				}
			}

			return null;
		}

		public override bool HasSlotAction(S.BattleActionSlot slot) {
			return GetSlotAction(slot) != null;
		}

		public override void MakeActionActive(S.BattleActionType battleActionType) {
			_commandProcessor.ExecuteCommand(new S.CommandSetActionActive {
				ActionType = battleActionType,
			});
			UpdateOpenedActions();
			// UpdateOpenedActions builds new BattleAction objects, so the view models are
			// refreshed on those new instances.
			OpenedActions.ForEach(x => x.UpdateViewModel());
		}

		public override S.PlayerChar GetGender() {
			return _sharedLogicCore.Context.Queries.Gender;
		}

		public override void SetGender(S.PlayerChar gender) {
			_commandProcessor.ExecuteCommand(new S.CommandSetGender {
				Gender = gender,
			});
			base.SetGender(gender);
		}

		public override void UpdateOpenedActions() {
			OpenedActions.Clear();
			OpenedActionsTypes.Clear();

			var openedActions = _sharedLogicCore.Context.Queries.OpenedActions;
			for (int i = 0; i < openedActions.Count; i++) {
				// Each rebuild replaces the previous BattleAction instances rather than updating
				// them.
				var battleAction = new BattleAction(this, openedActions[i], _sharedLogicCore);
				OpenedActions.Add(battleAction);
				OpenedActionsTypes.Add(battleAction.Type);
			}

			UpdateAllActions();
		}

		public override void EquipItemCards(List<S.ItemCardState> cardsToEquip) {
			var isBattleMode = _gameMediator.BattleMode == S.CampaignEventType.ConfrontationSparring;
			PestelLib.SharedLogic.Utils.AdditionEffects additionEffects = null;
			// In confrontation sparring, the current level's extra effects are added and item card
			// level modifiers are ignored.
			if (isBattleMode) {
				var levelDef = _sharedLogicCore.Defs.LevelDefs.Find(x => x.Id == _gameMediator.CurrentLevelId);
				additionEffects = CampaignLevelUtils.GetAdditionEffects(levelDef);
			}
			CardEffectsContainer = _sharedLogicCore.Context.CardEffectsModule.CardsEffectsFactory.GetContainer(
				CardUtils.Convert(cardsToEquip, _sharedLogicCore.Context.ItemCardModule.OwnedCards, _sharedLogicCore),
				BattleStyleGroupDef.SchoolGroupId,
				additionEffects: additionEffects,
				shouldIgnoreItemCardLevelMod: isBattleMode);

			if (isBattleMode) {
				UnityEngine.Debug.LogWarning($"Player power equals {CardEffectsContainer.Power}");
			}

			// The container is rebuilt from the full card list passed in and assigned in place of
			// the old one, not merged with it.
			OnCardEffectsUpdated();
		}
	}
}
