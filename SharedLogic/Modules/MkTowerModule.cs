// The game's shared logic: MkTowerModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class MkTowerModule : SharedLogicModule
    {
        public MkTowerModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
