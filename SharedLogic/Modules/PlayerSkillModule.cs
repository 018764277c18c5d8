// The game's shared logic: PlayerSkillModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class PlayerSkillModule : SharedLogicModule
    {
        public PlayerSkillModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
