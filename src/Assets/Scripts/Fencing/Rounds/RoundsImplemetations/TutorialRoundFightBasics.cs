/*
 * Scripts the first full tutorial battle as eleven steps, alternating a frozen message with
 * practice: a jab, a parry, a parry with a jab follow-up, a run-in from distance, then a free bout
 * and a closing message. Five steps are round-ending, so the list spans five rounds, and every
 * step disables exit from battle. Real scores are shown: the point getters return the sportsmen's
 * points, and ShouldUpdatePoints is false, so GoToNextStep never calls UpdatePoints here.
 */
using PestelLib.SharedLogic.Defs;
using UnityDI;

namespace Fencing
{
    public class TutorialRoundFightBasics : TutorialRoundBase
    {
        [Dependency]
        private GameBBMediator _gameBbMediator;
        [Dependency, JetBrains.Annotations.UsedImplicitly]
        private IFencingStats _fencingStats;
        [Dependency]
        private PestelLib.UI.Gui _gui;
        [Dependency]
        private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;

        public TutorialRoundFightBasics(S.CampaignEventType battleMode) : base(battleMode)
		{
			// Fills the private dependency fields declared on this class.
			ContainerHolder.Container.BuildUp(this);

            {
                // Each message step shows the event named by MessageEventId with FreezeTime set.
                // It is not round-ending, so the practice step after it is activated within the
                // same round.
                var step = new TutorialRoundStepShowMessage(this);
                step.SetAiState(false, true);
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);
                step.FreezeTime = true;
                step.MessageEventId = "tutorial_basics_attack";
                Steps.Add(step);
            }
			{
				// Index 1 is the first round-ending step. Completing it ends round one, and the
				// next round starts at index 2.
				var step = new TutorialRoundStepTryAttackAction(
					this,
					2,
					new[]
					{
						S.BattleActionSlot.Attack
					},
					false,
					S.BattleActionType.Jab);
				step.SetAiState(true, true);
				step.FocusForwardButtonWithoutLandmark = true;
                step.SetActionButtonToFocus(S.BattleActionSlot.Attack, true);
                step.SetAiPreset("tutorial_fight_basics_1");
				step.SetupObjective("tutorial_fight_basics_attack_obj");
				step.SetRoundEnding();
                step.SetExitFromBattleEnabled(false);
				step.SetTweenIgnoreTimeScaleOnPause(false);

				Steps.Add(step);
			}
            {
                var step = new TutorialRoundStepShowMessage(this);
                step.SetAiState(false, true);
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);
                step.FreezeTime = true;
                step.MessageEventId = "tutorial_basics_block";
                Steps.Add(step);
            }
			{
				// Index 3 is round-ending. It uses the same AI preset as the parry follow-up step
				// at index 5.
				var step = new TutorialRoundStepTryBlock(
					this,
					2,
					new[]
					{
						S.BattleActionSlot.Defence
					},
					true,
					S.BattleActionType.Parry);
				step.SetAiState(true, true);
				step.SetDelayBeforeFreeze(0.6f);
				step.SetAiPreset("tutorial_fight_basics_2");
				step.SetupObjective("tutorial_fight_basics_block_obj");
                step.SetExitFromBattleEnabled(false);
				step.SetRoundEnding();

				Steps.Add(step);
			}
            {
                var step = new TutorialRoundStepShowMessage(this);
                step.SetAiState(false, true);
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);
                step.FreezeTime = true;
                step.MessageEventId = "tutorial_basics_block_2";
                Steps.Add(step);
            }
			{
				// Index 5: after the parry, AllowedFollowupSlots and FolloupAction define the
				// follow-up the player is expected to make.
				var step = new TutorialRoundStepTryParryFollowup(
					this,
					2,
					new[]
					{
						S.BattleActionSlot.Defence,
					},
					true,
					S.BattleActionType.Parry);
				step.AllowedFollowupSlots = new[]
				{
					S.BattleActionSlot.Attack,
				};
				step.FolloupAction = S.BattleActionType.Jab;
				step.SetAiState(true, true);
				step.SetDelayBeforeFreeze(0.6f);
				step.SetAiPreset("tutorial_fight_basics_2");
				step.SetupObjective("tutorial_fight_basics_block_and_counter_obj");
				step.SetExitFromBattleEnabled(false);
				step.SetRoundEnding();

				Steps.Add(step);
			}

            {
                var step = new TutorialRoundStepShowMessage(this);
                step.SetAiState(false, true);
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);
                step.FreezeTime = true;
                step.MessageEventId = "tutorial_fight_basics_special";
                Steps.Add(step);
            }
            {
                // Index 7 is the last index for which IsTutorialHUD returns true.
                var step = new TutorialRoundStepTryActionFromDist(
                    this,
                    2,
                    new[]
                    {
                        S.BattleActionSlot.Special,
                    },
                    false,
                    S.BattleActionType.ApprRun);
                step.SetAiState(true, true);
                step.SetAiPreset("tutorial_fight_basics_3");
                step.SetLandmark(true);
                step.SetupMovementPoint(-0.7f, Opponent.transform);
                step.SetupObjective("tutorial_fight_basics_special_obj");
                step.SetRoundEnding();
                step.SetExitFromBattleEnabled(false);
                step.SetActionButtonToFocus(S.BattleActionSlot.Special, false);
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);

                Steps.Add(step);
            }
            {
                var step = new TutorialRoundStepShowMessage(this);
                step.SetAiState(false, true);
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);
                step.FreezeTime = true;
                step.MessageEventId = "tutorial_first_battle";
                Steps.Add(step);
            }
			{
				// Index 9 allows all three slots and is not round-ending, so finishing it leads
				// straight to the closing message in the same round.
				var step = new TutorialRoundStepScoreHits(
					this,
					5,
					new[]
					{
						S.BattleActionSlot.Special,
						S.BattleActionSlot.Attack,
						S.BattleActionSlot.Defence,
					},
					false);
				step.SetAiState(true, true);
				step.SetAiPreset("tutorial_first_battle_1");
                step.SetExitFromBattleEnabled(false);
				step.SetTweenIgnoreTimeScaleOnPause(false);

				Steps.Add(step);
			}
            {
                // Index 10 is the final, round-ending step. When it completes, GoToNextStep sets
                // the player's points to EventData.MaxPoints even though ShouldUpdatePoints is
                // false.
                var step = new TutorialRoundStepShowMessage(this, shouldTakeFocused: false);
                step.SetAiState(false, true);
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);
                step.FreezeTime = true;
                step.MessageEventId = "tutorial_first_battle_registration";
                step.MessageDelay = 2.3f;
                step.SetRoundEnding();
                Steps.Add(step);
            }
        }

		public override bool ReplayAvailable => false;

		public override bool ShouldUpdatePoints => false;

        public override string GetPlayerStyle()
        {
            return "classic";
        }

        protected override bool IsTutorialHUD()
		{
			// Worked example: finishing the round-ending step at index 7 leaves the index at 8.
			// The next round's PrepareForNewRound therefore switches the HUD out of tutorial mode
			// for the free bout and the closing message.
			return CurrentStepIdx < 8;
		}

		public override int GetPlayerPoints()
		{
			// Unlike the base, both getters report the sportsmen's actual points.
			return Player.Points;
		}

		public override int GetOpponentPoints()
		{
			return Opponent.Points;
		}

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
