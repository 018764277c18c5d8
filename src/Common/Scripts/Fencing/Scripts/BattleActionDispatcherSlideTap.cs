using System.Linq;

namespace Fencing
{
    // Slide-tap training: the slot's style action, else any action of that slot the sportsman knows.
    public class BattleActionDispatcherSlideTap : BattleActionDispatcherBase
    {
        public override BattleAction GetActionBySlot(Sportsman sportsman, S.BattleActionSlot slot)
        {
            var action = sportsman.GetSlotAction(slot);
            if (action != null)
            {
                return action;
            }

            action = sportsman.BattleActions.FirstOrDefault(a => a.Def != null && a.Def.Slot == slot);
            if (action != null)
            {
                return action;
            }

            return sportsman.AllActions.FirstOrDefault(a => a.Def != null && a.Def.Slot == slot);
        }
    }
}
