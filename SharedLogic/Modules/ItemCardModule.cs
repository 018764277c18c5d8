// The game's shared logic: the player's item cards (owned, equipped, slots).
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogic.Utils;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class ItemCardModule : SharedLogicModule
    {
        public event Action<ItemCardDef> NewCardEquipped = def => { };
        public event Action<string> LockerUnlocked = id => { };
        public static event Action SlotStatesUpdated = () => { };
        public static event Action<CardEffectsContainer> PlayerEffectsUpdated = effects => { };

        public ItemCardModule(SharedLogicCore core) : base(core)
        {
        }

        public List<ItemCardState> OwnedCards
        {
            get { return State.OwnedCards; }
        }

        public List<ItemCardState> EquippedCards
        {
            get { return State.EquippedCards; }
        }

        public List<SlotState> SlotStates
        {
            get { return State.SlotStates; }
        }

        public List<ItemCardDef> EquippedCardDefs
        {
            get
            {
                var defs = new List<ItemCardDef>();
                foreach (var card in State.EquippedCards)
                {
                    if (card.Id != null && Defs.ItemCardsById.TryGetValue(card.Id, out var def))
                    {
                        defs.Add(def);
                    }
                }
                return defs;
            }
        }

        // The default card of each slot (the cards a new player owns).
        public Dictionary<ItemCardType, ItemCardDef> DefaultItems
        {
            get
            {
                var items = new Dictionary<ItemCardType, ItemCardDef>();
                foreach (var def in Defs.ItemCards)
                {
                    if (def.IsDefault && !items.ContainsKey(def.Type))
                    {
                        items[def.Type] = def;
                    }
                }
                return items;
            }
        }

        public ItemCardState GetCardStateById(string cardId)
        {
            return State.OwnedCards.Find(x => x.Id == cardId);
        }

        public bool IsCardEquipped(string cardId)
        {
            return State.EquippedCards.Exists(x => x.Id == cardId);
        }

        public bool IsNewCard(string cardId)
        {
            return State.NewCards.Contains(cardId);
        }

        public string GetEquippedCardIdByType(ItemCardType type)
        {
            var card = State.EquippedCards.Find(x => CardUtils.ItemCardTypeById(Core, x.Id) == type);
            return card != null ? card.Id : null;
        }

        public ItemCardDef GetEquippedCardDefByType(ItemCardType type)
        {
            var id = GetEquippedCardIdByType(type);
            return id != null && Defs.ItemCardsById.TryGetValue(id, out var def) ? def : null;
        }

        public List<ItemCardState> GetCardsByPresetDef(ItemCardPresetDef preset)
        {
            return preset.GetCards(Core);
        }

        // How many cards the state holds and how many the next level takes (ItemCardDef.QuantityToLevelUp, by level).
        public QuantityInfo GetQuantityToLvlUp(ItemCardState card)
        {
            var info = new QuantityInfo { Current = card != null ? card.Quantity : 0 };
            if (card != null && card.Id != null && Defs.ItemCardsById.TryGetValue(card.Id, out var def) && def.QuantityToLevelUp.Count > 0)
            {
                var level = Math.Max(1, card.Level);
                info.ToLevelUp = def.QuantityToLevelUp[Math.Min(level - 1, def.QuantityToLevelUp.Count - 1)];
            }
            return info;
        }
    }
}
