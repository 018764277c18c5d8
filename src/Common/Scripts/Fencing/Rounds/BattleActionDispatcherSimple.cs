namespace Fencing
{
    // Real-time rounds: the slot gives the action the sportsman's style puts in it.
    public class BattleActionDispatcherSimple : BattleActionDispatcherBase
    {
        public override BattleAction GetActionBySlot(Sportsman sportsman, S.BattleActionSlot slot)
        {
            return sportsman.GetSlotAction(slot);
        }
    }
}
