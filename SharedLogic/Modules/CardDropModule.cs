// The game's shared logic: CardDropModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class CardDropModule : SharedLogicModule
    {
        public CardDropModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
