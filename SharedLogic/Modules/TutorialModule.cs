// The game's shared logic: TutorialModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class TutorialModule : SharedLogicModule
    {
        public TutorialModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
