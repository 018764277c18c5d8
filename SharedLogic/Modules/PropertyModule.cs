// The game's shared logic: PropertyModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class PropertyModule : SharedLogicModule
    {
        public PropertyModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
