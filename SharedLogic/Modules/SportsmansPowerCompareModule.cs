// The game's shared logic: SportsmansPowerCompareModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class SportsmansPowerCompareModule : SharedLogicModule
    {
        public SportsmansPowerCompareModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
