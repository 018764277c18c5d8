// The game's shared logic: LockerModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class LockerModule : SharedLogicModule
    {
        public LockerModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
