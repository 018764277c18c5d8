// The game's shared logic: PvpTournament (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class PvpTournament : SharedLogicModule
    {
        public PvpTournament(SharedLogicCore core) : base(core)
        {
        }
    }
}
