// The game's shared logic: PlayerIdentityModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class PlayerIdentityModule : SharedLogicModule
    {
        public PlayerIdentityModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
