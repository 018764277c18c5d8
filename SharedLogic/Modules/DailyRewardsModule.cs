// The game's shared logic: DailyRewardsModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class DailyRewardsModule : SharedLogicModule
    {
        public DailyRewardsModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
