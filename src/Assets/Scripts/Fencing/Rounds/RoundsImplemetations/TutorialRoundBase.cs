/*
 * Runs a realtime round as an ordered list of tutorial steps. Subclass constructors fill Steps,
 * CurrentStepIdx points at the active step, and combat events (action start and end, damage,
 * sportsman reset) are forwarded to that step. Each step is prepared with GoToNextStep as its
 * completion callback, so steps move the tutorial forward themselves. A step marked round-ending
 * finishes the round, and the next round resumes at the following index in PrepareForNewRound and
 * StartRound. Both scores read zero unless a subclass overrides the point getters, and one hidden
 * message box lives from construction until Dispose.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using PestelLib.Localization;
using PestelLib.SharedLogicClient;
using S;
using UnityDI;
using UnityEngine;

// ReSharper disable StringLiteralTypo

namespace Fencing
{
    public abstract class TutorialRoundBase : RealtimeRound
	{
		/// <summary>
		/// Filled by subclass constructors in play order. The index into it carries over between
		/// rounds, so one list can span several rounds.
		/// </summary>
		protected List<TutorialRoundStepBase> Steps = new List<TutorialRoundStepBase>();

        [Dependency] protected LocalizationData Localization;
        [Dependency] protected CommandProcessor CommandProcessor;

		/// <summary>
		/// Only GoToNextStep moves this forward. After the last step it equals Steps.Count.
		/// </summary>
		protected int CurrentStepIdx;
		/// <summary>
		/// Shown once and hidden straight away in the constructor, then closed in Dispose.
		/// </summary>
		private MessageBoxScreen _sharedMessageBox;

        protected TutorialRoundBase(CampaignEventType battleMode) : base(battleMode)
        {
            ContainerHolder.Container.BuildUp(this);

            MovesInteractionRules = new MovesInteractionRulesStandard();
            // These four handlers are removed again in Dispose, which null-checks each attack
            // first.
            PlayerAttack.OnPreActionRun += OnPlayerActionStart;
            OpponentAttack.OnPreActionRun += OnOpponentActionStart;
            PlayerAttack.OnActionEnd += OnPlayerActionEnd;
            OpponentAttack.OnActionEnd += OnOpponentActionEnd;
            _sharedMessageBox = MessageBoxScreen.Show("MessageBoxEventScreen");
            Gui.Hide(_sharedMessageBox.gameObject, false);
        }

        /// <summary>
        /// When false, GoToNextStep skips UpdatePoints at the end of a round. It does not skip the
        /// MaxPoints assignment after the last step.
        /// </summary>
        public virtual bool ShouldUpdatePoints => true;

        public DynamicCamera BattleCamera
        {
            get
            {
                // Resolved on first access from the camera selector's used camera and then cached
                // for the round's lifetime.
                if (_battleCamera == null)
                {
                    _battleCamera = ContainerHolder.Container.Resolve<FightingCameraSelector>().UsedCamera.GetComponent<DynamicCamera>();
                }

                return _battleCamera;
            }
        }

        private DynamicCamera _battleCamera;

		protected TutorialRoundStepBase CurrentStep
		{
			get
			{
				// Returns null once the index has run past the list, for example after the final
				// round-ending step. The action-end handlers and OnResetSportsmans check for this.
				if (CurrentStepIdx >= Steps.Count)
				{
					return null;
				}

				return Steps[CurrentStepIdx];
			}
		}

        /// <summary>
        /// Zero here; TutorialRoundFocus overrides it with 1.
        /// </summary>
        public override float FocusMultiplier => 0;

        public override void Dispose()
        {
            base.Dispose();

            if (PlayerAttack != null)
            {
                PlayerAttack.OnPreActionRun -= OnPlayerActionStart;
                PlayerAttack.OnActionEnd -= OnPlayerActionEnd;
            }

            if (OpponentAttack != null)
            {
                OpponentAttack.OnPreActionRun -= OnOpponentActionStart;
                OpponentAttack.OnActionEnd -= OnOpponentActionEnd;
            }

            // Every step in the list is disposed here, whatever the current index.
            for (int i = 0; i < Steps.Count; i++)
            {
                Steps[i].Dispose();
            }

            if (Opponent != null && Opponent.BodyConstructor != null)
            {
                Opponent.BodyConstructor.SetEnabled(true);
            }

            Gui.Close(_sharedMessageBox.gameObject);
        }

		public override bool IsJudgeVOEnabled()
		{
			return false;
		}

        public override void PrepareForBattle()
        {
            base.PrepareForBattle();

            // The player's style comes from the styles screen selection, or from the subclass's
            // GetPlayerStyle when nothing is selected.
            OverridePlayerBattleActions();
        }

        public override void PrepareForNewRound()
        {
            base.PrepareForNewRound();

            // Each round re-prepares whichever step the index now points at, passing GoToNextStep
            // and OnStepRepeatsChanged as callbacks. This is how the step after a round-ending one
            // becomes active in the new round. IsTutorialHUD is read here once per round.
            CurrentStep.Prepare(GoToNextStep, OnStepRepeatsChanged);
            Gui.Get<HUDScreen>().SetTutorialMode(IsTutorialHUD());
        }

        protected override void OnResetSportsmans(StartRoundScreen screen)
        {
            base.OnResetSportsmans(screen);

            if (CurrentStep != null)
            {
                CurrentStep.OnResetSportsmans();
            }
        }

        public override void StartRound()
        {
            base.StartRound();

            // Every step, not only the current one, configures the input screen. The cast throws
            // InvalidCastException if the container's input screen is not a
            // BattleInputTutorialScreen. The current step is activated only after the screen is
            // set up.
            ProcessInputScreen((BattleInputTutorialScreen)Gui.Get<BattleInputContainerScreen>().InputScreen);
            CurrentStep.Activate();
        }

        protected override void OnPlayerDealsDamage(BattleAction battleAction, Collider hitBox)
        {
            // The step sees the hit before it is recorded through AddPlayerHit; the opponent
            // handler below follows the same order.
            CurrentStep.OnPlayerDealDamage(battleAction);
            AddPlayerHit(battleAction);
        }

        protected override void OnOpponentDealsDamage(BattleAction battleAction, Collider hitBox)
        {
            CurrentStep.OnOpponentDealDamage(battleAction);
            AddOpponentHit(battleAction);
        }

		private void OnPlayerActionStart(BattleAction action)
		{
			CurrentStep.OnPlayerAction(action);
		}

		private void OnOpponentActionStart(BattleAction action)
		{
			CurrentStep.OnOpponentAction(action);
		}

		private void OnPlayerActionEnd()
		{
			if (CurrentStep != null)
			{
				CurrentStep.OnPlayerActionEnd();
			}
		}

		private void OnOpponentActionEnd()
		{
			if (CurrentStep != null)
			{
				CurrentStep.OnOpponentActionEnd();
			}
		}

		public virtual void ProcessInputScreen(BattleInputTutorialScreen screen)
		{
			for (int i = 0; i < Steps.Count; i++)
			{
				Steps[i].SetupInputScreen(screen);
			}
		}

		protected virtual bool IsTutorialHUD()
		{
			return true;
		}

		/// <summary>
		/// Handed to every step in Prepare; it does nothing unless a subclass overrides it.
		/// </summary>
		public virtual void OnStepRepeatsChanged(int repeat)
		{
			//empty
		}

		// The player picked an action slot on the tutorial input screen.
		public virtual void OnSelectSlot(BattleActionSlot slot)
		{
			//empty
		}

		/// <summary>
		/// Tutorial rounds report zero for both sides unless a subclass overrides these, as
		/// TutorialRoundFightBasics does.
		/// </summary>
		public override int GetPlayerPoints()
		{
			return 0;
		}

		public override int GetOpponentPoints()
		{
			return 0;
		}

		/// <summary>
		/// Called by the current step when it completes. If the step has ContinueToNextRound set,
		/// it stays at the same index without being disposed and the round finishes, so the next
		/// round prepares it again. Otherwise the step is disposed and the index advances. If the
		/// finished step was round-ending, the round ends. If not, the next step is prepared and
		/// activated at once within the same round.
		/// </summary>
		protected virtual void GoToNextStep()
		{
			var currentStepIsRoundEnding = false;
			var continueToNextRound = false;
			if (CurrentStep != null)
			{
			    currentStepIsRoundEnding = CurrentStep.IsRoundEnding;
			    continueToNextRound = CurrentStep.ContinueToNextRound;
			    if (continueToNextRound == false)
				{
					CurrentStep.Dispose();
				}
			}

			if (continueToNextRound)
			{
				FinishRound();
				return;
			}

			CurrentStepIdx++;
			if (currentStepIsRoundEnding)
			{
				// Only the final step grants the player EventData.MaxPoints. For example, in a
				// one-step round the index goes from 0 to 1, which equals Steps.Count, so points
				// are set before UpdatePoints and FinishRound.
				if (CurrentStepIdx >= Steps.Count)
				{
					Player.Points = EventData.MaxPoints;
				}

				if (ShouldUpdatePoints)
				{
					UpdatePoints();
				}
				FinishRound();
			}
			else if (CurrentStep != null)
			{
				CurrentStep.Prepare(GoToNextStep, OnStepRepeatsChanged);
				CurrentStep.Activate();
			}
		}

        private void OverridePlayerBattleActions()
        {
            var selectedStyle = GetSelectedStyle();
            // An empty id falls back to the subclass default. For example, with no train group
            // selected, GetSelectedStyle returns string.Empty and GetPlayerStyle's id is used
            // instead.
            Player.OverrideStyle(selectedStyle == string.Empty ? GetPlayerStyle() : selectedStyle);
        }

        /// <summary>
        /// Returns the Id of the train group selected on the styles groups screen, or string.Empty
        /// when none is selected.
        /// </summary>
        protected string GetSelectedStyle()
        {
            var stylesGroupsScreen = Gui.Get<StylesGroupsScreen>();

            if (stylesGroupsScreen.SelectedTrainGroupContext == null)
            {
                return string.Empty;
            }

            return stylesGroupsScreen.SelectedTrainGroupContext.Id;
        }

        public abstract string GetPlayerStyle();

        /// <summary>
        /// Compares exact runtime types, so a subclass of typeStep does not match. It dereferences
        /// CurrentStep, so the index must still be inside the list.
        /// </summary>
        public bool GetCurrentType(Type typeStep)
        {
            if (CurrentStep.GetType() == typeStep)
            {
                return true;
            }

            return false;
        }
    }

}
