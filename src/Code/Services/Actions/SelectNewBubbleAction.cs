/*
 * Queue step that selects the screen's last unlocked event item, sends the animation-passed
 * command and advances the queue at once. It does not animate or wait, so Dispose has nothing to
 * release.
 */
using UnityDI;

namespace Fencing.ActionService
{
    public class SelectNewBubbleAction : ActionBase
    {
        private readonly CampaignMMXScreen _screen;
        [Dependency] PestelLib.SharedLogicClient.CommandProcessor _commandProcessor;
        public SelectNewBubbleAction(CampaignMMXScreen screen)
        {
            ContainerHolder.Container.BuildUp(this); 
            _screen = screen;
        }

        public override void Process()
        {
            _screen.SelectEventItem(_screen.LastUnlockItemIndex, true, true);

            _commandProcessor.ExecuteCommand(new S.CommandNewLevelAnimationPassed());
            ActionQueueService.ProcessNextAction();
        }

        public override void Dispose()
        {
            
        }
    }
}
