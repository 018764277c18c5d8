/*
 * Teaches the focus mechanic in one round of ten steps that alternate frozen messages with
 * practice. The practice steps are focus dodges first, then focus attacks using the attack action
 * of the player's current style. FocusMultiplier is 1 instead of the base's 0. Both sportsmen's
 * view models are flagged as in the focus tutorial from construction until BattleFinished, which
 * also records FocusTutor as passed. Only the last step is round-ending, so all ten steps run in a
 * single round, and finishing it gives the player EventData.MaxPoints.
 */
using System.Linq;
using PestelLib.Utils;
using JetBrains.Annotations;
using PestelLib.SharedLogic.Defs;
using UnityDI;

namespace Fencing
{
    public class TutorialRoundFocus : TutorialRoundBase
    {
        [Dependency]
        private PestelLib.SharedLogic.SharedLogicCore _sharedLogic;

        [Dependency]
        private IFencingStats _fencingStats;
        /// <summary>
        /// Named registrations supply the player and the AI opponent, whose view models
        /// SetInFocusTutorial updates.
        /// </summary>
        [Dependency("Player")]
        private Player _player;

        [Dependency("Opponent")]
        private AISportsman _opponent;

        /// <summary>
        /// Used as MessageDelay by every message step except the last, which uses 1.
        /// </summary>
        private const float NotificationDelay = 2.3f;
        /// <summary>
        /// Passed to SetDelayToForceNotificationWindow by most message steps and by the second
        /// focus-attack step. The opponent-low-focus message uses 0.75 instead.
        /// </summary>
        private const float NotificationMinDuration = 1.5f;

        public TutorialRoundFocus(S.CampaignEventType battleMode) : base(battleMode)
        {
            ContainerHolder.Container.BuildUp(this);
            // Set before any step is built, and cleared again in BattleFinished.
            SetInFocusTutorial(true);

            // Looks up the current style's definition once. First throws InvalidOperationException
            // if no style in Defs matches CurrentStyleId. Its Attack action is what both
            // focus-attack steps ask for.
            var attackStyleId = _sharedLogic.Defs.Styles.First(x => x.Id == _sharedLogic.Context.StyleModule.CurrentStyleId);

            {
                // Step 0 shows the focus arrow, draws the GUI on top, and sets the focus value to
                // 0.75.
                var step = new TutorialRoundStepShowMessage(this, shouldTakeFocused: false);
                step.SetAiState(false, true);
                step.SetAIFocus(false);
                step.SetDelayToForceNotificationWindow(NotificationMinDuration);
                step.MessageDelay = NotificationDelay;
                step.FreezeTime = true;
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);
                step.MessageEventId = "tutorial_focuse_need_focuse";
                step.ShowFocuseArrow = true;
                step.GUIAtop = true;
                step.SetFocusValue(0.75f);

                Steps.Add(step);
            }

            {
                // The two dodge steps take no slot list. They differ in their last constructor
                // flag and in whether the AI focus value is set.
                var step = new TutorialRoundStepTryFocusDodge(
                    this,
                    1,
                    null,
                    false,
                    true);
                step.SetAiState(true, true);
                step.SetAIFocus(false);
                step.SetAiPreset("tutorial_focus_2");
                Steps.Add(step);
            }

            {
                var step = new TutorialRoundStepShowMessage(this, shouldTakeFocused: false);
                step.SetAiState(false, true);
                step.SetAIFocus(false);
                step.SetDelayToForceNotificationWindow(NotificationMinDuration);
                step.MessageDelay = NotificationDelay;
                step.FreezeTime = true;
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);
                step.MessageEventId = "tutorial_focuse_see_indicator";
                step.ShowFocuseArrow = true;
                step.GUIAtop = true;
                Steps.Add(step);
            }

            {
                var step = new TutorialRoundStepTryFocusDodge(
                    this,
                    1,
                    null,
                    false,
                    false);
                step.SetAiState(true, true);
                step.SetAiPreset("tutorial_focus_2");
                step.SetAIFocus(false);
                step.SetAIFocusValue(0.75f);

                Steps.Add(step);
            }

            {
                var step = new TutorialRoundStepShowMessage(this, shouldTakeFocused: false);
                step.SetAiState(false, true);
                step.SetDelayToForceNotificationWindow(NotificationMinDuration);
                step.MessageDelay = NotificationDelay;
                step.FreezeTime = true;
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);
                step.MessageEventId = "tutorial_focuse_low_focuse";
                step.SetAIFocus(false);
                Steps.Add(step);
            }

            {
                // First focus attack, with the last constructor flag true. It sets the player and
                // AI focus values to 0.75 and focuses the Attack button without a landmark.
                var step = new TutorialRoundStepTryFocusAttack(
                this,
                1,
                new S.BattleActionSlot[]
                {
                    S.BattleActionSlot.Attack,
                },
                false,
                attackStyleId.Attack,
                true);
                step.FocusForwardButtonWithoutLandmark = true;
                step.SetActionButtonToFocus(S.BattleActionSlot.Attack, true);
                step.SetAiPreset("tutorial_focus_dummy");
                step.SetAIFocus(true);
                step.SetAIFocusValue(0.75f);
                step.SetFocusValue(0.75f);

                Steps.Add(step);
            }

            {
                var step = new TutorialRoundStepShowMessage(this, shouldTakeFocused: false);
                step.SetDelayToForceNotificationWindow(NotificationMinDuration);
                step.MessageDelay = NotificationDelay;
                step.FreezeTime = true;
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);
                step.MessageEventId = "tutorial_focuse_opp_focuse";
                step.SetAIFocus(true);
                step.SetAiState(false, true);
                Steps.Add(step);
            }

            {
                // Second focus attack, with the last flag false. Unlike the first, it sets the AI
                // state and a forced notification delay.
                var step = new TutorialRoundStepTryFocusAttack(
                    this,
                    1,
                    new S.BattleActionSlot[]
                    {
                        S.BattleActionSlot.Attack
                    },
                    false,
                    attackStyleId.Attack,
                    false);
                step.FocusForwardButtonWithoutLandmark = true;
                step.SetActionButtonToFocus(S.BattleActionSlot.Attack, true);
                step.SetAiState(false, true);
                step.SetDelayToForceNotificationWindow(NotificationMinDuration);
                step.SetAiPreset("tutorial_focus_dummy");
                step.SetAIFocus(true);
                step.SetFocusValue(0.75f);
                Steps.Add(step);
            }

            {
                var step = new TutorialRoundStepShowMessage(this, shouldTakeFocused: false);
                step.SetDelayToForceNotificationWindow(0.75f);
                step.MessageDelay = NotificationDelay;
                step.FreezeTime = true;
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);
                step.MessageEventId = "tutorial_focuse_opp_low_focuse";
                step.SetAIFocus(true);
                step.SetAiState(false, true);
                Steps.Add(step);
            }

            {
                // The only round-ending step. Because it is also last, completing it finishes the
                // round and the tutorial.
                var step = new TutorialRoundStepShowMessage(this, shouldTakeFocused: false);
                step.SetDelayToForceNotificationWindow(NotificationMinDuration);
                step.MessageDelay = 1f;
                step.FreezeTime = true;
                step.SetExitFromBattleEnabled(false);
                step.SetTweenIgnoreTimeScaleOnPause(false);
                step.MessageEventId = "tutorial_focuse_try_in_battel";
                step.SetAIFocus(true);
                step.SetRoundEnding();
                step.SetAiState(false, true);

                Steps.Add(step);
            }

        }

        public void SetInFocusTutorial(bool value)
        {
            _opponent.ViewModel.IsInFocusTutorial = value;
            _player.ViewModel.IsInFocusTutorial = value;
        }

        /// <summary>
        /// Overrides the base value of 0.
        /// </summary>
        public override float FocusMultiplier => 1;
        public override bool ReplayAvailable => false;

        protected override bool IsTutorialHUD()
        {
            return false;
        }

        public override string GetPlayerStyle()
        {
            // Because the fallback is the player's current style, OverridePlayerBattleActions
            // keeps that style unless a train group is selected on the styles screen.
            return _sharedLogic.Context.StyleModule.CurrentStyleId;
        }

        public override void BattleFinished()
        {
            // After the base handling, records FocusTutor as passed and clears the view-model
            // flags set in the constructor.
            base.BattleFinished();

            CommandProcessor.ExecuteCommand(new S.CommandTutorInfoPassed { Flag = S.TutorialFlags.FocusTutor });
            SetInFocusTutorial(false);
        }
    }
}
