// The game's shared logic: PlayerStatisticsModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class PlayerStatisticsModule : SharedLogicModule
    {
        public PlayerStatisticsModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
