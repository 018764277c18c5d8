/*
 * Builds a RevenueContext from a revenue definition in the constructor and exposes it as
 * ViewModel. The prize-type flags are derived from the locker id, the property id and the currency
 * amounts.
 */
using PestelLib.SharedLogic.Defs;

namespace Fencing
{
    public class RevenueModel
    {
        public RevenueModel(RevenueDef def)
        {
            var description = def.Description;
            // IsStyle needs all three conditions. For example, a locker id other than the two
            // game-mode ids, with zero Ingame and Real, gives IsStyle true.
            var isGameMode = def.LockerId == "TierA_lock3" || def.LockerId == "TierA_lock4";
            var isInGame = def.Ingame > 0 || def.Real > 0;
            var hasItemPrize = !string.IsNullOrEmpty(def.PropertyId) || !string.IsNullOrEmpty(def.LockerId);

            var revenue = new RevenueContext()
            {
                Description = description,
                Icon = def.Icon,
                Ingame = def.Ingame,
                Real = def.Real,
                PRating = def.PRating,
                AchievementPoints = def.AchievementPoints,
                ItemPrize = hasItemPrize,
                IsGameMode = isGameMode,
                IsStyle = !isGameMode && !isInGame && hasItemPrize
            };
            ViewModel = revenue;
        }

        public RevenueContext ViewModel { get; private set; }
    }
}
