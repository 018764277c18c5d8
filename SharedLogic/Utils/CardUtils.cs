// The game's shared logic: helpers on item cards (the owned state of a card, its type, the order cards are shown in).
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;
using S;

namespace PestelLib.SharedLogic.Utils
{
    public static class CardUtils
    {
        // The owned state (quantity, level) of each equipped card; a card not owned keeps its equipped state.
        public static List<ItemCardState> Convert(this List<ItemCardState> equipped, List<ItemCardState> owned, SharedLogicCore core)
        {
            var result = new List<ItemCardState>();
            foreach (var card in equipped)
            {
                result.Add(GetCardState(card.Id, owned, core) ?? card);
            }
            return result;
        }

        public static ItemCardState GetCardState(string cardId, List<ItemCardState> owned, SharedLogicCore core)
        {
            if (cardId == null)
            {
                return null;
            }
            var state = owned != null ? owned.Find(x => x.Id == cardId) : null;
            return state ?? new ItemCardState { Id = cardId, Quantity = 0, Level = 1 };
        }

        public static ItemCardType ItemCardTypeById(SharedLogicCore core, string cardId)
        {
            ItemCardDef def;
            if (cardId != null && core.Defs.ItemCardsById.TryGetValue(cardId, out def))
            {
                return def.Type;
            }
            return ItemCardType.Replacement;
        }

        // Item cards first (rarest first), then real money, then game money.
        public static int GetSortPriority(Card card)
        {
            if (card.Item != null && card.Item.ItemCardDef != null)
            {
                return 2 - (int) card.Item.ItemCardDef.Rarity;
            }
            if (card.Hard != null)
            {
                return 10;
            }
            return 20;
        }
    }
}
