// The game's shared logic: ClubModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class ClubModule : SharedLogicModule
    {
        public ClubModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
