// The game's shared logic: EnergyModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class EnergyModule : SharedLogicModule
    {
        public EnergyModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
