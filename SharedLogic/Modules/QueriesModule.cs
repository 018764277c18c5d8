// The game's shared logic: QueriesModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class QueriesModule : SharedLogicModule
    {
        public QueriesModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
