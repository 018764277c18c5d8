// The game's shared logic: helpers on revenues.
using PestelLib.SharedLogic.Defs;

namespace PestelLib.SharedLogic.Utils
{
    public static class RevenueUtils
    {
        public static RevenueDef GetRevenueDefById(SharedLogicCore core, string revenueId)
        {
            return core.Defs.Revenues.Find(x => x.Id == revenueId);
        }
    }
}
