// The game's shared logic: a reward or shop card (an item card, or an amount of money) and an item card with its definition.
using PestelLib.SharedLogic.Defs;
using S;

namespace PestelLib.SharedLogic.Entity
{
    public class ItemCard
    {
        public ItemCard(SharedLogicCore core, string id, int quantity)
        {
            ItemCardState = new ItemCardState { Id = id, Quantity = quantity, Level = 1 };
            ItemCardDef def;
            core.Defs.ItemCardsById.TryGetValue(id ?? string.Empty, out def);
            ItemCardDef = def;
        }

        public ItemCardDef ItemCardDef { get; private set; }

        public ItemCardState ItemCardState { get; private set; }

        public int Quantity
        {
            get { return ItemCardState.Quantity; }
        }
    }

    public class Card
    {
        public Card(ItemCard item, MoneyCard hard = null, MoneyCard soft = null)
        {
            Item = item;
            Hard = hard;
            Soft = soft;
        }

        public Card(SharedLogicCore core, string itemCardId, int quantity)
            : this(new ItemCard(core, itemCardId, quantity))
        {
        }

        public ItemCard Item { get; private set; }

        public MoneyCard Hard { get; private set; }

        public MoneyCard Soft { get; private set; }

        public MoneyCard AnyMoney
        {
            get { return Hard ?? Soft; }
        }
    }
}
