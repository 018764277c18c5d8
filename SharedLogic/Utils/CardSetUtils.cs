// The game's shared logic: the card slots a card drop (a package, a level's reward) is made of.
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;

namespace PestelLib.SharedLogic.Utils
{
    public static class CardSetUtils
    {
        public static List<CardTagDef> GetAllSlot(CardDropDef drop, SharedLogicCore core)
        {
            var slots = new List<CardTagDef>();
            foreach (var tagId in drop.Slots)
            {
                slots.Add(core.Defs.CardTags.Find(x => x.Id == tagId));
            }
            return slots;
        }
    }
}
