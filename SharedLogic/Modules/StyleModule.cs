// The game's shared logic: StyleModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class StyleModule : SharedLogicModule
    {
        public StyleModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
