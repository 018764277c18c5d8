// The game's shared logic: NotificationModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class NotificationModule : SharedLogicModule
    {
        public NotificationModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
