// The game's shared logic: the player's item cards (owned, equipped, slots). Equipping a card (CommandEquipCard: an owned
// card; CommandEquipCardWithoutOwning: any card) replaces the equipped card of its slot and raises NewCardEquipped and
// PlayerEffectsUpdated; a card given (AddCard) adds to its quantity (its level follows the quantity, see CardEffectsModule)
// and marks a new card and its slot as new.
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
            Register<CommandEquipCard>(c => Equip(c.itemCardState, true));
            Register<CommandEquipCardWithoutOwning>(c => Equip(c.itemCardState, false));
            Register<CommandChangeSlotState>(ChangeSlotState);
            Register<CommandSetCardAsNotNew>(c => SetCardAsNotNew(c.cardId));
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

        // The effects of the equipped cards (at their owned quantity) for the current style's school.
        public CardsEffectsContainer CardEffects
        {
            get
            {
                var style = Defs.Styles.Find(x => x.Id == State.CurrentStyleId);
                var school = style != null ? style.SchoolGroupId : StyleSchoolType.None;
                return Core.Context.CardEffectsModule.CardsEffectsFactory.GetContainer(
                    State.EquippedCards.Convert(State.OwnedCards, Core), school);
            }
        }

        // The mastery bonus of the equipped cards in percent (MasterBonus for each mastered card).
        public float Mastered
        {
            get
            {
                var count = 0;
                foreach (var card in State.EquippedCards.Convert(State.OwnedCards, Core))
                {
                    ItemCardDef def;
                    if (card.Id != null && Defs.ItemCardsById.TryGetValue(card.Id, out def) && CardEffectsModule.IsMastered(def, card.Quantity))
                    {
                        count++;
                    }
                }
                return count * Defs.ConstantSettings.MasterBonus * 100f;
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
            var card = State.EquippedCards.Find(x => CardsEffectsFactory.SlotOf(CardUtils.ItemCardTypeById(Core, x.Id)) == CardsEffectsFactory.SlotOf(type));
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

        // How many cards the state holds and how many the next level takes (the step of the card's level).
        public QuantityInfo GetQuantityToLvlUp(ItemCardState card)
        {
            var info = new QuantityInfo { Current = card != null ? card.Quantity : 0 };
            if (card != null && card.Id != null && Defs.ItemCardsById.TryGetValue(card.Id, out var def) && def.QuantityToLevelUp.Count > 0)
            {
                var level = CardEffectsModule.GetLevel(def, card.Quantity);
                info.ToLevelUp = def.QuantityToLevelUp[Math.Min(level - 1, def.QuantityToLevelUp.Count - 1)];
            }
            return info;
        }

        // The level bars a card's quantity goes through from one quantity to another (one per level step crossed).
        public List<UpgradeInfo> CalculateUpgrades(string cardId, int fromQuantity, int toQuantity)
        {
            var upgrades = new List<UpgradeInfo>();
            ItemCardDef def;
            if (cardId == null || !Defs.ItemCardsById.TryGetValue(cardId, out def) || def.QuantityToLevelUp.Count == 0)
            {
                return upgrades;
            }
            var current = Math.Max(0, fromQuantity);
            do
            {
                var level = CardEffectsModule.GetLevel(def, current);
                var target = def.QuantityToLevelUp[Math.Min(level - 1, def.QuantityToLevelUp.Count - 1)];
                var next = Math.Min(toQuantity, target);
                upgrades.Add(new UpgradeInfo
                {
                    CardId = cardId,
                    StartingCurrent = current,
                    StartingTarget = target,
                    Current = Math.Max(current, next),
                    Target = target,
                    IsUpgraded = current < target && toQuantity >= target,
                    UpgradedQuantity = Math.Max(current, next)
                });
                if (next >= toQuantity || next <= current || level > def.QuantityToLevelUp.Count)
                {
                    break;
                }
                current = next;
            }
            while (true);
            return upgrades;
        }

        // Raises PlayerEffectsUpdated with the equipped cards' effects.
        public void CalculateCardsEffects()
        {
            PlayerEffectsUpdated(CardEffects);
        }

        // Adds copies of a card to the owned cards; a card not owned before is new and so is its slot.
        public ItemCardState AddCard(string cardId, int quantity)
        {
            ItemCardDef def;
            if (cardId == null || quantity <= 0 || !Defs.ItemCardsById.TryGetValue(cardId, out def))
            {
                return null;
            }
            var card = GetCardStateById(cardId);
            if (card == null)
            {
                card = new ItemCardState { Id = cardId, IsNew = true };
                State.OwnedCards.Add(card);
                if (!State.NewCards.Contains(cardId))
                {
                    State.NewCards.Add(cardId);
                }
                var slot = State.SlotStates.Find(x => x.Type == def.Type);
                if (slot != null && !slot.IsNew)
                {
                    slot.IsNew = true;
                    SlotStatesUpdated();
                }
            }
            card.Quantity += quantity;
            card.Level = CardEffectsModule.GetLevel(def, card.Quantity);
            var equipped = State.EquippedCards.Find(x => x.Id == cardId);
            if (equipped != null)
            {
                equipped.Quantity = card.Quantity;
                equipped.Level = card.Level;
                CalculateCardsEffects();
            }
            return card;
        }

        private void Equip(ItemCardState cardState, bool mustOwn)
        {
            ItemCardDef def;
            if (cardState == null || cardState.Id == null || !Defs.ItemCardsById.TryGetValue(cardState.Id, out def))
            {
                return;
            }
            var owned = GetCardStateById(def.Id);
            if (mustOwn && owned == null)
            {
                Log("CommandEquipCard: card not owned " + def.Id);
                return;
            }
            var slot = CardsEffectsFactory.SlotOf(def.Type);
            State.EquippedCards.RemoveAll(x => x.Id == def.Id || CardsEffectsFactory.SlotOf(CardUtils.ItemCardTypeById(Core, x.Id)) == slot);
            var quantity = owned != null ? owned.Quantity : Math.Max(1, cardState.Quantity);
            State.EquippedCards.Add(new ItemCardState { Id = def.Id, Quantity = quantity, Level = CardEffectsModule.GetLevel(def, quantity) });
            if (owned != null)
            {
                owned.IsNew = false;
            }
            State.NewCards.Remove(def.Id);
            NewCardEquipped(def);
            CalculateCardsEffects();
        }

        private void ChangeSlotState(CommandChangeSlotState command)
        {
            if (command.slotState == null)
            {
                return;
            }
            var slot = State.SlotStates.Find(x => x.Type == command.slotState.Type);
            if (slot == null)
            {
                State.SlotStates.Add(new SlotState { Type = command.slotState.Type, IsNew = command.slotState.IsNew });
            }
            else
            {
                slot.IsNew = command.slotState.IsNew;
            }
            SlotStatesUpdated();
        }

        private void SetCardAsNotNew(string cardId)
        {
            State.NewCards.Remove(cardId);
            var card = GetCardStateById(cardId);
            if (card != null)
            {
                card.IsNew = false;
            }
        }
    }
}
