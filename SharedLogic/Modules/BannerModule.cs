// The game's shared logic: BannerModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class BannerModule : SharedLogicModule
    {
        public BannerModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
