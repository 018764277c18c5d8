// The game's shared logic: the item cards of a preset (an opponent's equipment).
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using S;

namespace PestelLib.SharedLogic.Utils
{
    public static class ItemCardPresetDefUtils
    {
        public static List<ItemCardState> GetCards(this ItemCardPresetDef preset, SharedLogicCore core)
        {
            var cards = new List<ItemCardState>();
            foreach (var id in new[] { preset.HeadCardId, preset.BodyCardId, preset.LegsCardId, preset.BannerCardId, preset.WeaponCardId })
            {
                if (!string.IsNullOrEmpty(id))
                {
                    cards.Add(new ItemCardState { Id = id, Quantity = 1, Level = 1 });
                }
            }
            return cards;
        }
    }
}
