// The game's shared logic: what item cards add up to. A card's level is 1 plus the number of its QuantityToLevelUp steps
// its quantity reaches; its power is the definition's power times its level (level 1 when the level is ignored), times
// 1 + the slot's bonus (ConstantSettings.*BonusValue) when its school is the fighter's; a weapon's power counts as attack,
// head, body and legs as protection, a banner as energy. A completed set (every card of an ItemCardGroupDef) adds SetBonus,
// each mastered card (all steps reached) MasterBonus; the level's addition effects come on top.
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogic.Utils;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class CardEffectsModule : SharedLogicModule
    {
        public CardEffectsModule(SharedLogicCore core) : base(core)
        {
            CardEffectsFactory = new CardEffectsFactory(core);
            CardsEffectsFactory = new CardsEffectsFactory(core);
        }

        public CardEffectsFactory CardEffectsFactory { get; private set; }

        public CardsEffectsFactory CardsEffectsFactory { get; private set; }

        // The set (card group) the cards complete, or null.
        public ItemCardGroupDef IsSetCompleted(List<ItemCard> cards)
        {
            var ids = new List<string>();
            foreach (var card in cards)
            {
                if (card != null && card.ItemCardState != null)
                {
                    ids.Add(card.ItemCardState.Id);
                }
            }
            return CardsEffectsFactory.FindCompletedSet(ids);
        }

        public static int GetLevel(ItemCardDef def, int quantity)
        {
            var level = 1;
            if (def != null)
            {
                foreach (var step in def.QuantityToLevelUp)
                {
                    if (quantity >= step)
                    {
                        level++;
                    }
                }
            }
            return level;
        }

        public static bool IsMastered(ItemCardDef def, int quantity)
        {
            return def != null && def.QuantityToLevelUp.Count > 0 && quantity >= def.QuantityToLevelUp[def.QuantityToLevelUp.Count - 1];
        }
    }

    // The effects of one card.
    public class CardEffectsFactory
    {
        private readonly SharedLogicCore _core;

        public CardEffectsFactory(SharedLogicCore core)
        {
            _core = core;
        }

        public CardEffectsContainer GetContainer(ItemCardState card)
        {
            return card == null ? new CardEffectsContainer() : GetContainer(card.Id, card.Quantity);
        }

        public CardEffectsContainer GetContainer(string cardId, int quantity)
        {
            var container = new CardEffectsContainer();
            ItemCardDef def;
            if (cardId != null && _core.Defs.ItemCardsById.TryGetValue(cardId, out def))
            {
                CardsEffectsFactory.AddCard(container, def, def.Power * CardEffectsModule.GetLevel(def, quantity));
            }
            return container;
        }
    }

    // The effects of a fighter's cards.
    public class CardsEffectsFactory
    {
        private readonly SharedLogicCore _core;

        public CardsEffectsFactory(SharedLogicCore core)
        {
            _core = core;
        }

        public CardsEffectsContainer GetContainer(List<ItemCardState> cards, StyleSchoolType schoolType,
            AdditionEffects additionEffects = null, bool shouldIgnoreItemCardLevelMod = false)
        {
            var settings = _core.ConstantSettings;
            var container = new CardsEffectsContainer();
            var ids = new List<string>();
            var mastered = 0;
            foreach (var card in cards ?? new List<ItemCardState>())
            {
                ItemCardDef def;
                if (card == null || card.Id == null || !_core.Defs.ItemCardsById.TryGetValue(card.Id, out def))
                {
                    continue;
                }
                ids.Add(def.Id);
                var power = def.Power * (shouldIgnoreItemCardLevelMod ? 1 : CardEffectsModule.GetLevel(def, card.Quantity));
                if (schoolType != StyleSchoolType.None && schoolType != StyleSchoolType.Unknown && def.SchoolType == schoolType)
                {
                    container.SchoolBonuses[SlotOf(def.Type)] = true;
                    power *= 1f + SlotBonus(settings, def.Type);
                }
                if (def.Rarity == CardRarity.Legendary)
                {
                    container.LegendaryCardsCount++;
                }
                if (!shouldIgnoreItemCardLevelMod && CardEffectsModule.IsMastered(def, card.Quantity))
                {
                    mastered++;
                }
                AddCard(container, def, power);
            }

            var set = FindCompletedSet(ids);
            var multiplier = 1f + mastered * settings.MasterBonus;
            if (set != null)
            {
                container.SetItemsIds = SetCardIds(set);
                multiplier += settings.SetBonus;
            }
            else
            {
                container.SetItemsIds = null;
            }
            container.Power *= multiplier;
            container.Attack *= multiplier;
            container.Protection *= multiplier;
            container.Energy *= multiplier;

            if (additionEffects != null)
            {
                container.Power += additionEffects.Power;
                container.Attack += additionEffects.Attack;
                container.Protection += additionEffects.Protection;
                container.Energy += additionEffects.Energy;
            }
            return container;
        }

        public ItemCardGroupDef FindCompletedSet(List<string> cardIds)
        {
            foreach (var group in _core.Defs.ItemCardGroups)
            {
                var ids = SetCardIds(group);
                if (ids.Count > 0 && ids.TrueForAll(cardIds.Contains))
                {
                    return group;
                }
            }
            return null;
        }

        internal static void AddCard(CardEffectsContainer container, ItemCardDef def, float power)
        {
            container.Power += power;
            switch (SlotOf(def.Type))
            {
                case ItemCardType.Weapon:
                    container.Attack += power;
                    break;
                case ItemCardType.Banner:
                    container.Energy += power;
                    break;
                case ItemCardType.Helmet:
                case ItemCardType.Body:
                case ItemCardType.Legs:
                    container.Protection += power;
                    break;
            }
        }

        // The slot a card type fills (a jacket is a body, a flag a banner, a blade a weapon).
        internal static ItemCardType SlotOf(ItemCardType type)
        {
            switch (type)
            {
                case ItemCardType.Jacket:
                    return ItemCardType.Body;
                case ItemCardType.Flag:
                    return ItemCardType.Banner;
                case ItemCardType.Blade:
                    return ItemCardType.Weapon;
                default:
                    return type;
            }
        }

        private static float SlotBonus(ConstantSettings settings, ItemCardType type)
        {
            switch (SlotOf(type))
            {
                case ItemCardType.Helmet:
                    return settings.HeadBonusValue;
                case ItemCardType.Body:
                    return settings.BodyBonusValue;
                case ItemCardType.Legs:
                    return settings.LegsBonusValue;
                case ItemCardType.Banner:
                    return settings.BannerBonusValue;
                case ItemCardType.Weapon:
                    return settings.WeaponBonusValue;
                default:
                    return 0f;
            }
        }

        private static List<string> SetCardIds(ItemCardGroupDef group)
        {
            var ids = new List<string>();
            foreach (var id in new[] { group.HeadCardId, group.BodyCardId, group.LegsCardId, group.BannerCardId, group.WeaponCardId })
            {
                if (!string.IsNullOrEmpty(id))
                {
                    ids.Add(id);
                }
            }
            return ids;
        }
    }
}
