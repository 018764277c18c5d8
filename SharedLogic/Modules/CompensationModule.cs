// The game's shared logic: CompensationModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class CompensationModule : SharedLogicModule
    {
        public CompensationModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
