// The game's shared logic: lockers (features and items unlocked by the player's progress).
namespace PestelLib.SharedLogic.Modules
{
    public class LockerModule : SharedLogicModule
    {
        public LockerModule(SharedLogicCore core) : base(core)
        {
        }

        public bool IsLocked(string lockerId)
        {
            return !string.IsNullOrEmpty(lockerId) && !State.UnlockedLockers.Contains(lockerId);
        }
    }
}
