// The game's shared logic: ItemCardModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class ItemCardModule : SharedLogicModule
    {
        public ItemCardModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
