// The game's shared logic: helpers on campaign levels.
using PestelLib.SharedLogic.Defs;

namespace PestelLib.SharedLogic.Utils
{
    public static class CampaignLevelUtils
    {
        public static AdditionEffects GetAdditionEffects(this CampaignLevelDef level)
        {
            if (level == null)
            {
                return null;
            }
            return new AdditionEffects
            {
                Power = level.AdditionPower,
                Attack = level.AdditionAttack,
                Protection = level.AdditionProtection,
                Energy = level.AdditionEnergy
            };
        }
    }
}
