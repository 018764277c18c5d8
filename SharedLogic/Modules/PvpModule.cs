// The game's shared logic: PvpModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class PvpModule : SharedLogicModule
    {
        public PvpModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
