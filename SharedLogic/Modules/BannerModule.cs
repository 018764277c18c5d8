// The game's shared logic: the player's banner (the banner item card equipped, or the banner the state names).
using PestelLib.SharedLogic.Utils;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class BannerModule : SharedLogicModule
    {
        public BannerModule(SharedLogicCore core) : base(core)
        {
        }

        // Empty when no banner is equipped (the client shows the country flag then).
        public string CurrentBannerCardId
        {
            get
            {
                var card = State.EquippedCards.Find(x => CardUtils.ItemCardTypeById(Core, x.Id) == ItemCardType.Banner);
                return card != null ? card.Id : State.Banner;
            }
        }
    }
}
