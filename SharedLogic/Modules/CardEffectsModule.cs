// The game's shared logic: CardEffectsModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class CardEffectsModule : SharedLogicModule
    {
        public CardEffectsModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
