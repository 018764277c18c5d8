/*
 * Pairs a card tag def with its UI context. The constructor creates the context once and sets its
 * icon from the def.
 */
using PestelLib.SharedLogic.Defs;

namespace Fencing
{
    public class DropedCardSlotModel
    {
        public PestelLib.SharedLogic.Defs.CardTagDef CardTagDef { get; }

        public DropedCardSlotContext ViewModel { get; }

        public DropedCardSlotModel(CardTagDef def)
        {
            CardTagDef = def;
            ViewModel = new DropedCardSlotContext(this)
            {
                Icon = def.Icon,
            };
        }
    }
}
