// The game's shared logic: CampaignModule (its rules: the module issues).
namespace PestelLib.SharedLogic.Modules
{
    public class CampaignModule : SharedLogicModule
    {
        public CampaignModule(SharedLogicCore core) : base(core)
        {
        }
    }
}
