/*
 * Records one tutorial action as learned when the battle ends, and reports whether it still has to
 * be taught. Subclasses supply the flag through GetTutorialActionFlag. BattleFinished sends that
 * flag in a CommandActionLearned after the base handling, and IsPlayedFirstTime asks the tutorial
 * module about the same flag. After the round is torn down, Dispose asks the action tutorial
 * notification controller to check again for an action to learn.
 */
using S;
using UnityDI;

namespace Fencing
{
    public abstract class TutorialActionRoundBase : TutorialRoundBase
    {
        [Dependency]
        private PestelLib.SharedLogic.SharedLogicCore _sharedLogic;

        protected abstract TutorialActionFlags GetTutorialActionFlag();

        protected TutorialActionRoundBase(CampaignEventType battleMode) : base(battleMode)
        {
            ContainerHolder.Container.BuildUp(this);
        }

        protected override void FinishRound()
        {
            base.FinishRound();
        }

        public override void BattleFinished()
        {
            base.BattleFinished();

            CommandProcessor.ExecuteCommand(new CommandActionLearned { Flag = GetTutorialActionFlag() });
        }

        public bool IsPlayedFirstTime()
        {
            // Stays true until the shared logic's tutorial module reports this round's flag as
            // learned.
            return _sharedLogic.Context.TutorialModule.IsActionLearned(GetTutorialActionFlag()) == false;
        }

        public override void Dispose()
        {
            base.Dispose();

            var actionTutorialNotificationController = ContainerHolder.Container.Resolve<ActionTutorialNotificationController>();
            actionTutorialNotificationController.CheckActionToLearn();
        }
    }
}
