// The game's shared logic: ShopCardsModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class ShopCardsModule : SharedLogicModule
    {
        public ShopCardsModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
