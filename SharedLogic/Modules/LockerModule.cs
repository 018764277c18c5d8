// The game's shared logic: lockers (features, styles and battle actions opened by the player's progress or by the tutorial).
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class LockerModule : SharedLogicModule
    {
        public LockerModule(SharedLogicCore core) : base(core)
        {
            Register<CommandUnlockLocker>(UnlockLocker);
        }

        public bool IsLocked(string lockerId)
        {
            return !string.IsNullOrEmpty(lockerId) && !State.UnlockedLockers.Contains(lockerId);
        }

        // Opens a locker once, with the styles and battle actions behind it; true when it was locked.
        public bool Unlock(string lockerId)
        {
            if (!IsLocked(lockerId))
            {
                return false;
            }
            State.UnlockedLockers.Add(lockerId);
            Core.Context.StyleModule.UpdateStyleStates();
            foreach (var action in Defs.ActionDefs)
            {
                if (action.LockerId == lockerId && !State.OpenedActions.Exists(x => x.Type == action.Type))
                {
                    State.OpenedActions.Add(new BattleActionState { Type = action.Type });
                    Core.Context.NotificationModule.AddNotification(new NotificationContainer
                    {
                        CommandMoveUnlockNotification = new CommandMoveUnlockNotification { actionName = action.Name, slotName = action.Slot.ToString().ToLowerInvariant() }
                    });
                }
            }
            return true;
        }

        // The client opens a tutorial or menu locker.
        private void UnlockLocker(CommandUnlockLocker command)
        {
            if (Unlock(command.LockerId))
            {
                Core.Context.PlayerIdentity.RaiseLockerUnlocked(command.LockerId);
            }
        }
    }
}
