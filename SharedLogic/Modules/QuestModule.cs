// The game's shared logic: QuestModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class QuestModule : SharedLogicModule
    {
        public QuestModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
