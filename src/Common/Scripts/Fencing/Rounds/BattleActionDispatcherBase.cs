namespace Fencing
{
    // Turns a player's input slot into the battle action the sportsman runs; the round picks the dispatcher.
    public abstract class BattleActionDispatcherBase
    {
        public abstract BattleAction GetActionBySlot(Sportsman sportsman, S.BattleActionSlot slot);
    }
}
