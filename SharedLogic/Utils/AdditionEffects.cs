// The game's shared logic: the bonuses a campaign level gives its opponent on top of the cards (see CampaignLevelUtils).
namespace PestelLib.SharedLogic.Utils
{
    public class AdditionEffects
    {
        public float Power;
        public float Attack;
        public float Protection;
        public float Energy;
    }
}
