// The game's shared logic: MoneyModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class MoneyModule : SharedLogicModule
    {
        public MoneyModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
