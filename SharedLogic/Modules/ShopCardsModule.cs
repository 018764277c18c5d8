// The game's shared logic: the card shop. Each slot (ShopCardSlotDef) sells a card picked from its tag (else its own card)
// at its price; a slot opens with its campaign tier. The cards are picked anew (with the game's random source) when the shop
// was never filled or its refresh time (ShopRefreshSeconds) has passed, or at once for ShopRefreshPrice real money.
// A purchase or refresh the player can't pay for does not go through.
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class ShopCardsModule : SharedLogicModule
    {
        public event Action<List<Card>> OnCardsPurchased = cards => { };

        public ShopCardsModule(SharedLogicCore core) : base(core)
        {
            Register<CommandCardShopIsViseted>(c => State.ShopVisited = true);
            Register<CommandPurchaseShopCard>(Purchase);
            Register<CommandRefreshShopCards>(c => RefreshIfDue());
            Register<CommandRefreshShopCardsSoft>(c => RefreshIfDue());
            Register<CommandRefreshShopCardsForMoney>(RefreshForMoney);
        }

        public List<ShopCardSlotDef> SlotDefs
        {
            get { return Defs.ShopCardSlots; }
        }

        public List<ShopCardSlot> ShopSlots
        {
            get { return State.ShopSlots; }
        }

        public int RefreshPrice
        {
            get { return Defs.ConstantSettings.ShopRefreshPrice; }
        }

        // When the shop's cards are picked anew (UTC).
        public DateTime TargetDateTime
        {
            get { return new DateTime(State.ShopRefreshTimestamp + Defs.ConstantSettings.ShopRefreshSeconds * TimeSpan.TicksPerSecond, DateTimeKind.Utc); }
        }

        // New cards wait in the shop: the refresh time has passed or the shop was not visited since it was filled.
        public bool IsNewCards(DateTime now)
        {
            return now >= TargetDateTime || !State.ShopVisited;
        }

        public bool IsSlotAvailable(int index)
        {
            return index >= 0 && index < SlotDefs.Count && (int) Core.Context.CampaignModule.GetCurrentTier() >= SlotDefs[index].RequiredTier;
        }

        public int GetSlotItemPrice(int index)
        {
            return index >= 0 && index < SlotDefs.Count ? SlotDefs[index].Price : 0;
        }

        private void Purchase(CommandPurchaseShopCard command)
        {
            var index = command.SlotId;
            if (index < 0 || index >= State.ShopSlots.Count || index >= SlotDefs.Count || !IsSlotAvailable(index))
            {
                return;
            }
            var slot = State.ShopSlots[index];
            if (slot.PurchaseState == ShopCardSlotPurchaseState.Purchased)
            {
                return;
            }
            var def = SlotDefs[index];
            if (!Core.Context.MoneyModule.Spend(def.MoneyType, def.Price))
            {
                Log("CommandPurchaseShopCard: not enough money for slot " + index);
                return;
            }
            slot.PurchaseState = ShopCardSlotPurchaseState.Purchased;
            Core.Context.ItemCardModule.AddCard(slot.CardId, slot.Quantity);
            OnCardsPurchased(new List<Card> { new Card(Core, slot.CardId, slot.Quantity) });
        }

        private void RefreshIfDue()
        {
            if (State.ShopSlots.Count != SlotDefs.Count || DateTime.UtcNow >= TargetDateTime)
            {
                Refresh();
            }
        }

        private void RefreshForMoney(CommandRefreshShopCardsForMoney command)
        {
            if (!Core.Context.MoneyModule.Spend(MoneyType.HardMoney, RefreshPrice))
            {
                Log("CommandRefreshShopCardsForMoney: not enough money");
                return;
            }
            Refresh();
        }

        private void Refresh()
        {
            State.ShopSlots.Clear();
            foreach (var def in SlotDefs)
            {
                State.ShopSlots.Add(new ShopCardSlot
                {
                    CardId = PickCard(def),
                    Quantity = Math.Max(1, def.Quantity),
                    PurchaseState = ShopCardSlotPurchaseState.Available
                });
            }
            State.ShopRefreshTimestamp = DateTime.UtcNow.Ticks;
        }

        private string PickCard(ShopCardSlotDef def)
        {
            var tag = def.TagId != null ? Defs.CardTags.Find(x => x.Id == def.TagId) : null;
            if (tag != null)
            {
                var ids = tag.ItemCardIds.FindAll(id => Defs.ItemCardsById.ContainsKey(id));
                if (ids.Count > 0)
                {
                    return ids[StateRandom.Next(State, ids.Count)];
                }
            }
            return def.CardId;
        }
    }
}
