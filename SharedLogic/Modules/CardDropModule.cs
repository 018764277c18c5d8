// The game's shared logic: card drops and revenues. A drop (CardDropDef) gives its fixed cards and money, and one card or
// amount of money per slot (a CardTagDef): a card tag picks a rarity by its drop factors, then one of its cards of that
// rarity; a money tag an amount between its bounds; a wildcard any droppable card. Picks use the game's random source
// (StateRandom: a generator whose seed is kept in the state, so the same state and commands give the same cards).
// A card package (BuyCardsPackage) is bought with its money and gives its drop; a player who can't pay gets nothing.
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogic.Utils;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class CardDropModule : SharedLogicModule
    {
        public event Action<List<Card>, RewardScreenState> OnGiveReward = (cards, state) => { };
        public event Action<List<Card>, string> EventGivePackage = (cards, packageId) => { };
        public event Action<List<Card>> EventNewCardsRewards = cards => { };

        public CardDropModule(SharedLogicCore core) : base(core)
        {
            Register<BuyCardsPackage>(BuyPackage);
        }

        // Picks the drop's cards and gives them (cards to the owned cards, money to the purse).
        public List<Card> GiveCardDrop(string cardDropId)
        {
            CardDropDef drop;
            if (cardDropId == null || !Defs.CardDropById.TryGetValue(cardDropId, out drop))
            {
                return new List<Card>();
            }
            var cards = PickCards(drop);
            GiveCards(cards);
            return cards;
        }

        // A won level's card drops (its CardDrops and its revenue's), shown as a reward.
        public List<Card> GiveLevelDrops(CampaignLevelDef level)
        {
            var ids = new List<string>(level.CardDrops);
            var revenue = RevenueUtils.GetRevenueDefById(Core, level.RevenueId);
            if (revenue != null && !string.IsNullOrEmpty(revenue.CardDropId))
            {
                ids.Add(revenue.CardDropId);
            }
            var cards = new List<Card>();
            foreach (var id in ids)
            {
                cards.AddRange(GiveCardDrop(id));
            }
            if (cards.Count > 0)
            {
                OnGiveReward(cards, RewardScreenState.None);
                RaiseNewCards(cards);
            }
            return cards;
        }

        public List<Card> PickCards(CardDropDef drop)
        {
            var cards = new List<Card>();
            var quantity = Math.Max(1, drop.Quantity);
            foreach (var id in drop.ItemCardIds)
            {
                cards.Add(new Card(Core, id, quantity));
            }
            foreach (var tagId in drop.Slots)
            {
                var tag = Defs.CardTags.Find(x => x.Id == tagId);
                var card = tag != null ? PickCard(tag, quantity) : null;
                if (card != null)
                {
                    cards.Add(card);
                }
            }
            if (drop.Ingame > 0)
            {
                cards.Add(new Card(null, null, new MoneyCard { moneyType = MoneyType.SoftMoney, value = drop.Ingame }));
            }
            if (drop.Real > 0)
            {
                cards.Add(new Card(null, new MoneyCard { moneyType = MoneyType.HardMoney, value = drop.Real }));
            }
            return cards;
        }

        public Card PickCard(CardTagDef tag, int quantity)
        {
            switch (tag.Type)
            {
                case CardTagType.GameMoney:
                    return new Card(null, null, new MoneyCard { moneyType = MoneyType.SoftMoney, value = StateRandom.Range(State, tag.MinMoneyDrop, tag.MaxMoneyDrop) });
                case CardTagType.RealMoney:
                    return new Card(null, new MoneyCard { moneyType = MoneyType.HardMoney, value = StateRandom.Range(State, tag.MinMoneyDrop, tag.MaxMoneyDrop) });
                case CardTagType.Card:
                    var id = PickTagCard(tag);
                    return id != null ? new Card(Core, id, quantity) : null;
                default:
                    var all = Defs.ItemCards.FindAll(x => x.AllowDrop && !x.IsDefault);
                    return all.Count > 0 ? new Card(Core, all[StateRandom.Next(State, all.Count)].Id, quantity) : null;
            }
        }

        // Gives picked cards: item cards to the owned cards, money cards to the purse.
        public void GiveCards(List<Card> cards)
        {
            foreach (var card in cards)
            {
                if (card.Item != null && card.Item.ItemCardDef != null)
                {
                    Core.Context.ItemCardModule.AddCard(card.Item.ItemCardDef.Id, card.Item.Quantity);
                }
                else if (card.AnyMoney != null)
                {
                    Core.Context.MoneyModule.Add(card.AnyMoney.moneyType, card.AnyMoney.value);
                }
            }
        }

        // Gives a revenue: what MoneyModule.GiveRevenue gives (money, experience, locker, property), its rating and its card drop
        // (shown as a reward).
        public List<Card> GiveRevenue(RevenueDef revenue, RewardScreenState screenState, Action<string> lockerUnlocked = null)
        {
            var cards = new List<Card>();
            if (revenue == null)
            {
                return cards;
            }
            var unlocks = Core.Context.LockerModule.IsLocked(revenue.LockerId);
            Core.Context.MoneyModule.GiveRevenue(revenue);
            if (unlocks && lockerUnlocked != null)
            {
                lockerUnlocked(revenue.LockerId);
            }
            if (revenue.PRating != 0)
            {
                Core.Context.PvpModule.AddRating(revenue.PRating);
            }
            if (!string.IsNullOrEmpty(revenue.CardDropId))
            {
                cards = GiveCardDrop(revenue.CardDropId);
                if (cards.Count > 0)
                {
                    OnGiveReward(cards, screenState);
                    RaiseNewCards(cards);
                }
            }
            return cards;
        }

        private void BuyPackage(BuyCardsPackage command)
        {
            var package = Defs.CardPackage.Find(x => x.Id == command.PackageId);
            CardDropDef drop;
            if (package == null || package.SetId == null || !Defs.CardDropById.TryGetValue(package.SetId, out drop))
            {
                return;
            }
            if (!Core.Context.MoneyModule.Spend(package.MoneyType, package.Price))
            {
                Log("BuyCardsPackage: not enough money for " + package.Id);
                return;
            }
            var cards = PickCards(drop);
            GiveCards(cards);
            EventGivePackage(cards, package.Id);
            RaiseNewCards(cards);
        }

        private void RaiseNewCards(List<Card> cards)
        {
            var items = cards.FindAll(x => x.Item != null && x.Item.ItemCardDef != null);
            if (items.Count > 0)
            {
                EventNewCardsRewards(items);
            }
        }

        private string PickTagCard(CardTagDef tag)
        {
            var cards = new List<ItemCardDef>();
            foreach (var id in tag.ItemCardIds)
            {
                ItemCardDef def;
                if (Defs.ItemCardsById.TryGetValue(id, out def) && def.AllowDrop)
                {
                    cards.Add(def);
                }
            }
            if (cards.Count == 0)
            {
                return null;
            }
            var weights = new[] { tag.CommonDropFactor, tag.RareDropFactor, tag.LegendaryDropFactor };
            var total = 0;
            for (var i = 0; i < weights.Length; i++)
            {
                if (cards.Exists(x => (int) x.Rarity == i))
                {
                    total += Math.Max(0, weights[i]);
                }
            }
            var pool = cards;
            if (total > 0)
            {
                var roll = StateRandom.Next(State, total);
                for (var i = 0; i < weights.Length; i++)
                {
                    var rarity = i;
                    if (!cards.Exists(x => (int) x.Rarity == rarity) || weights[i] <= 0)
                    {
                        continue;
                    }
                    if (roll < weights[i])
                    {
                        pool = cards.FindAll(x => (int) x.Rarity == rarity);
                        break;
                    }
                    roll -= weights[i];
                }
            }
            return pool[StateRandom.Next(State, pool.Count)].Id;
        }
    }

    // The game's random source: a linear congruential generator whose seed is SportsmanState.RandomSeed.
    public static class StateRandom
    {
        public static int Next(SportsmanState state, int maxExclusive)
        {
            if (maxExclusive <= 1)
            {
                return 0;
            }
            return (int) (NextBits(state) % (uint) maxExclusive);
        }

        public static int Range(SportsmanState state, int min, int maxInclusive)
        {
            return maxInclusive <= min ? min : min + Next(state, maxInclusive - min + 1);
        }

        public static float Value(SportsmanState state)
        {
            return NextBits(state) / 16777216f;
        }

        private static uint NextBits(SportsmanState state)
        {
            unchecked
            {
                var seed = (uint) state.RandomSeed * 1664525u + 1013904223u;
                state.RandomSeed = (int) seed;
                return seed >> 8;
            }
        }
    }
}
