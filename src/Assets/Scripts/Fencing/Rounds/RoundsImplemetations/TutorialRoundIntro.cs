/*
 * Opening tutorial round: a wait step, then a frozen intro message that ends the round. For the
 * round's lifetime, the player's displayed name is replaced by a localized random name for their
 * home country, and Dispose resets it to "Player". The tutorial input screen is deactivated once
 * the steps have configured it.
 */
using JetBrains.Annotations;
using UnityDI;

namespace Fencing
{
    public class TutorialRoundIntro : TutorialRoundBase
    {
        [Dependency, UsedImplicitly]
        private GameBBMediator _gameBbMediator;
        [Dependency, UsedImplicitly]
        private PestelLib.SharedLogic.SharedLogicCore _logicCore;
        [Dependency, UsedImplicitly]
        private IFencingStats _fencingStats;

        public TutorialRoundIntro(S.CampaignEventType battleMode) : base(battleMode)
		{
            ContainerHolder.Container.BuildUp(this);

		    _gameBbMediator.Player.ViewModel.Name = AINames.Localize("RandomName", _logicCore.Context.PlayerIdentity.HomeCountry);
            var waitStep = new TutorialRoundStepWaitFight(this, 1);
            waitStep.SetAiState(false, true);
            waitStep.SetExitFromBattleEnabled(false);
            waitStep.SetTweenIgnoreTimeScaleOnPause(false);
            Steps.Add(waitStep);

		    var step = new TutorialRoundStepShowMessage(this);
		    step.SetAiState(false, true);
            step.SetExitFromBattleEnabled(false);
            step.SetTweenIgnoreTimeScaleOnPause(false);
            step.FreezeTime = true;
            step.MessageEventId = "tutorial_intro";
            step.SetRoundEnding();
            Steps.Add(step);
        }

		public override bool ReplayAvailable => false;

		public override void ProcessInputScreen(BattleInputTutorialScreen screen)
		{
			base.ProcessInputScreen(screen);

			// The base call runs first, so every step configures the screen before it is
			// deactivated. StartRound calls this before activating the current step.
			screen.gameObject.SetActive(false);
		}

        public override string GetPlayerStyle()
        {
            return "classic";
        }

        public override void Dispose()
        {
            base.Dispose();

            _gameBbMediator.Player.ViewModel.Name = "Player";
        }
    }
}
