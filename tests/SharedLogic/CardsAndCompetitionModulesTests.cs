// Rules of the shared logic modules: item cards and their effects, card drops, shop, PvP, club, quests and the MK tower, each rule
// run as the client runs it (a command through SharedLogicCore.Process on a new player's state and the game's data file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;
using S;
using Xunit;

namespace Tests
{
    public class CardsAndCompetitionModulesTests
    {
        private static readonly string DataJson = File.ReadAllText(FindDataFile());

        private static string FindDataFile()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null)
            {
                var path = Path.Combine(dir.FullName, "src", "Assets", "Resources", "Definitions.json");
                if (File.Exists(path))
                {
                    return path;
                }
                dir = dir.Parent;
            }
            throw new FileNotFoundException("src/Assets/Resources/Definitions.json above " + AppContext.BaseDirectory);
        }

        private static SharedLogicCore NewCore(Action<SportsmanState> arrange = null)
        {
            var defs = Definitions.FromJson(DataJson);
            var state = DefaultState.CreateDefaultState(defs, 1);
            if (arrange != null)
            {
                arrange(state);
            }
            return new SharedLogicCore(state, defs);
        }

        private static string Snapshot(SharedLogicCore core)
        {
            var serial = core.State.CommandSerialNumber;
            core.State.CommandSerialNumber = 0;
            var json = JsonConvert.SerializeObject(core.State);
            core.State.CommandSerialNumber = serial;
            return json;
        }

        private static void Own(SportsmanState state, string cardId, int quantity)
        {
            state.OwnedCards.Add(new ItemCardState { Id = cardId, Quantity = quantity, Level = 1 });
        }

        private static CommandPvpProcessResults Fight(string levelId, EloRatingGameResult result, int hits = 0, int blocks = 0)
        {
            return new CommandPvpProcessResults { CurrentLevel = levelId, Result = result, PlayerHits = hits, Blocks = blocks };
        }

        [Fact]
        public void EquippingAnOwnedCardReplacesItsSlotAndTheEffectsAddUp()
        {
            var core = NewCore(s => Own(s, "helmet_rare", 1));
            var cards = core.Context.ItemCardModule;
            ItemCardDef equipped = null;
            cards.NewCardEquipped += def => equipped = def;

            // The starter set, all of the classic style's (neutral) school: 5 x 1.1, plus the set bonus.
            Assert.Equal(6.05f, cards.CardEffects.Power, 3);
            Assert.NotNull(cards.CardEffects.SetItemsIds);

            core.Process(new CommandEquipCard { itemCardState = new ItemCardState { Id = "helmet_rare", Quantity = 1 } });

            Assert.Equal("helmet_rare", cards.GetEquippedCardIdByType(ItemCardType.Helmet));
            Assert.Equal(5, cards.EquippedCards.Count);
            Assert.Equal("helmet_rare", equipped.Id);
            Assert.Equal(4 * 1.1f + 3f, cards.CardEffects.Power, 3);
            Assert.Null(cards.CardEffects.SetItemsIds);
        }

        [Fact]
        public void ACardNotOwnedIsOnlyEquippedWithoutOwning()
        {
            var core = NewCore();
            var before = Snapshot(core);

            core.Process(new CommandEquipCard { itemCardState = new ItemCardState { Id = "weapon_rare", Quantity = 1 } });
            Assert.Equal(before, Snapshot(core));

            core.Process(new CommandEquipCardWithoutOwning { itemCardState = new ItemCardState { Id = "weapon_rare", Quantity = 1 } });
            Assert.Equal("weapon_rare", core.Context.ItemCardModule.GetEquippedCardIdByType(ItemCardType.Weapon));
        }

        [Fact]
        public void ACardsLevelFollowsItsQuantity()
        {
            var core = NewCore();
            var factory = core.Context.CardEffectsModule.CardEffectsFactory;

            // helmet_rare: power 3, steps 2, 4, 8: four copies reach level 3.
            var effects = factory.GetContainer("helmet_rare", 4);
            Assert.Equal(9f, effects.Power, 3);
            Assert.Equal(9f, effects.Protection, 3);

            var upgrades = core.Context.ItemCardModule.CalculateUpgrades("helmet_rare", 1, 5);
            Assert.Equal(new[] { 2, 4, 8 }, upgrades.Select(x => x.Target));
            Assert.Equal(new[] { true, true, false }, upgrades.Select(x => x.IsUpgraded));
            Assert.Equal(5, upgrades.Last().Current);
        }

        [Fact]
        public void AStrongerOpponentIsHarder()
        {
            var core = NewCore();

            // The starter cards (6.05) against opp_normal's (9).
            var difficulty = core.Context.SportsmansPowerCompareModule.CompareSportsman(core.Context.ItemCardModule.EquippedCards,
                StyleSchoolType.Neutral, null, core.Context.ItemCardModule.GetCardsByPresetDef(core.Defs.ItemCardPresetsById["opp_normal"]),
                StyleSchoolType.Male, null);

            Assert.Equal(SportsmanRelevantDifficult.VeryHard, difficulty);
        }

        [Fact]
        public void AShopPurchaseGivesTheCardForItsPrice()
        {
            var core = NewCore();
            var shop = core.Context.ShopCardsModule;
            var purchased = new List<string>();
            shop.OnCardsPurchased += cards => purchased.AddRange(cards.Select(x => x.Item.ItemCardDef.Id));

            core.Process(new CommandRefreshShopCardsSoft());
            Assert.Equal(core.Defs.ShopCardSlots.Count, shop.ShopSlots.Count);
            var cardId = shop.ShopSlots[0].CardId;
            var owned = core.Context.ItemCardModule.GetCardStateById(cardId);
            var quantity = owned != null ? owned.Quantity : 0;

            core.Process(new CommandPurchaseShopCard { SlotId = 0 });

            Assert.Equal(500 - shop.GetSlotItemPrice(0), core.State.Ingame);
            Assert.Equal(ShopCardSlotPurchaseState.Purchased, shop.ShopSlots[0].PurchaseState);
            Assert.Equal(quantity + 1, core.Context.ItemCardModule.GetCardStateById(cardId).Quantity);
            Assert.Equal(new[] { cardId }, purchased);
        }

        [Fact]
        public void AShopPurchaseThePlayerCantPayOrReachChangesNothing()
        {
            var core = NewCore(s => s.Ingame = 100);
            core.Process(new CommandRefreshShopCardsSoft());
            var before = Snapshot(core);

            core.Process(new CommandPurchaseShopCard { SlotId = 0 });
            core.Process(new CommandPurchaseShopCard { SlotId = 2 });
            core.Process(new CommandRefreshShopCardsForMoney());

            Assert.False(core.Context.ShopCardsModule.IsSlotAvailable(2));
            Assert.Equal(before, Snapshot(core));
        }

        [Fact]
        public void ACardPackageGivesTheSameCardsForTheSameState()
        {
            var first = NewCore();
            var second = NewCore();
            var packages = new List<string>();
            first.Context.CardDropModule.EventGivePackage += (cards, id) => packages.Add(id);
            var owned = first.State.OwnedCards.Sum(x => x.Quantity);

            first.Process(new BuyCardsPackage { PackageId = "pack_soft" });
            second.Process(new BuyCardsPackage { PackageId = "pack_soft" });

            Assert.Equal(new[] { "pack_soft" }, packages);
            Assert.Equal(JsonConvert.SerializeObject(first.State.OwnedCards), JsonConvert.SerializeObject(second.State.OwnedCards));
            Assert.Equal(first.State.Ingame, second.State.Ingame);
            // 300 paid; the drop gives 50, a tag_money amount (50..150) and one common card.
            Assert.InRange(first.State.Ingame, 500 - 300 + 50 + 50, 500 - 300 + 50 + 150);
            Assert.Equal(owned + 1, first.State.OwnedCards.Sum(x => x.Quantity));
        }

        [Fact]
        public void ACardPackageThePlayerCantPayChangesNothing()
        {
            var core = NewCore(s => s.Real = 0);
            var before = Snapshot(core);

            core.Process(new BuyCardsPackage { PackageId = "pack_small" });

            Assert.Equal(before, Snapshot(core));
        }

        [Fact]
        public void APvpResultChangesTheRating()
        {
            var core = NewCore();
            var changes = 0;
            core.Context.PvpModule.OnChangeRating += () => changes++;

            core.Process(Fight("facebook_pvp_1", EloRatingGameResult.Win));
            Assert.Equal(10, core.Context.PvpModule.CurrentTournamentPRating);
            Assert.Equal(500 + 150, core.State.Ingame);

            core.Process(Fight("facebook_pvp_1", EloRatingGameResult.Lose));
            core.Process(Fight("facebook_pvp_1", EloRatingGameResult.Lose));
            Assert.Equal(0, core.Context.PvpModule.CurrentTournamentPRating);
            Assert.Equal(3, changes);
        }

        [Fact]
        public void AnEndedTournamentGivesTheReachedStepsPrizeAndStartsTheNext()
        {
            var core = NewCore(s =>
            {
                s.Pvp.TournamentTimestamp = 1;
                s.Pvp.TournamentRating = 150;
            });
            var prizes = new List<string>();
            core.Context.PvpModule.OnGetPrize += prizes.Add;

            core.Process(new CommanPvpUpdateTournament());

            Assert.Equal(new[] { "t_bronze_2" }, prizes);
            Assert.Equal(500 + 300, core.State.Ingame);
            Assert.Equal("t_silver", core.Context.PvpModule.CurrentTournamentId);
            Assert.Equal(0, core.Context.PvpModule.CurrentTournamentPRating);
            Assert.False(core.Context.PvpModule.IsTimeToUpdateTournament(DateTime.UtcNow));
        }

        [Fact]
        public void AnEloTournamentFightMovesBothRatings()
        {
            var core = NewCore();
            var tournament = core.Context.PvpTournament;

            core.Process(new CommandTournamentTryUpdate());
            var data = tournament.PvpTournamentData;
            Assert.Equal(8, data.Players.Count);
            Assert.Equal(3, data.FightsRemain);
            var opponent = data.Players[data.Opponents[0]];
            var opponentRating = opponent.Rating.Rating;

            core.Process(new CommandTournamentProcessResults { OpponentUid = opponent.UserId, Result = EloRatingGameResult.Win });

            var gain = tournament.TournamentRating.Rating - 1000;
            Assert.True(gain > 0);
            Assert.Equal(opponentRating - gain, opponent.Rating.Rating);
            Assert.Equal(1, tournament.TournamentRating.PlayedGames);
            Assert.Equal(2, tournament.PvpTournamentData.FightsRemain);
            Assert.DoesNotContain(data.Opponents[0], tournament.PvpTournamentData.Opponents);
        }

        [Fact]
        public void AQuestCompletesByItsEventsAndGivesItsRevenueOnce()
        {
            var core = NewCore();
            var completed = new List<string>();
            core.Context.QuestModule.OnQuestCompleted += def => completed.Add(def.Id);

            core.Process(new CommandQuestRegisterBattleAction { ActionType = BattleActionType.Lunge });
            for (var i = 0; i < 10; i++)
            {
                core.Process(new CommandQuestRegisterBattleAction { ActionType = BattleActionType.Jab });
            }
            var quest = core.State.Quests.Find(x => x.Id == "q_style_jab");
            Assert.Equal(10, quest.Completed);
            Assert.Equal(new[] { "q_style_jab" }, completed);

            core.Process(new CommandGetQuestRevenue { QuestId = "q_style_jab" });
            core.Process(new CommandGetQuestRevenue { QuestId = "q_style_jab" });
            Assert.True(quest.RevenueUsed);
            Assert.Equal(500 + 50, core.State.Ingame);
            Assert.Equal(10 + 1, core.State.Real);
        }

        [Fact]
        public void WinsCompleteTheWinQuestsAndAnAchievementWaitsForItsRevenue()
        {
            var core = NewCore();

            core.Process(Fight("facebook_pvp_1", EloRatingGameResult.Win));
            Assert.True(core.Context.QuestModule.HasUnusedAchievements);
            core.Process(Fight("facebook_pvp_1", EloRatingGameResult.Win));
            core.Process(Fight("facebook_pvp_1", EloRatingGameResult.Lose));
            core.Process(Fight("facebook_pvp_1", EloRatingGameResult.Win));

            Assert.True(core.State.Quests.Find(x => x.Id == "q_win_3").IsCompleted);
            core.Process(new CommandGetQuestRevenue { QuestId = "ach_first_win" });
            Assert.False(core.Context.QuestModule.HasUnusedAchievements);
        }

        [Fact]
        public void PvpContractsAreFilledDeletedAndRerolled()
        {
            var core = NewCore();
            var changes = 0;
            core.Context.QuestModule.OnListChanged += () => changes++;

            core.Process(new CommanPvpUpdateTournament());
            var contracts = core.State.PvpQuests;
            Assert.Equal(2, contracts.Count);
            Assert.DoesNotContain(contracts, x => x.Id == "ach_first_win");

            core.Process(new CommandDeleteQuest { QuestId = contracts[0].Id });
            Assert.Equal(2, core.State.PvpQuests.Count);
            Assert.True(core.State.PvpQuests[0].Timestamp > 0);

            core.Process(new CommandRerollQuests());
            Assert.Equal(2, core.State.PvpQuests.Count);
            Assert.All(core.State.PvpQuests, x => Assert.Equal(0, x.Timestamp));
            Assert.True(changes >= 3);
        }

        [Fact]
        public void AContractsProgressChangesTheContractList()
        {
            var core = NewCore();
            core.Process(new CommanPvpUpdateTournament());
            var changes = 0;
            core.Context.QuestModule.OnListChanged += () => changes++;

            core.Process(Fight("facebook_pvp_1", EloRatingGameResult.Win));

            Assert.Equal(1, core.State.PvpQuests.Find(x => x.Id == "q_win_3").Completed);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void AClubMissionRunsItsTimeAndAWonOneGivesItsRevenue()
        {
            var core = NewCore();
            var club = core.Context.ClubModule;
            var events = new List<string>();
            club.OnMissionCompleted += id => events.Add("completed " + id);
            club.OnMoneyReceived += (id, revenue) => events.Add("revenue " + revenue);
            club.OnMissionRemoved += id => events.Add("removed " + id);

            core.Process(new CommandClubUpdateAvailableMissions());
            Assert.Equal(new[] { "mission_1" }, club.GetMissionsClone().Select(x => x.Id));

            var start = new CommandClubStartMission { MissionId = "mission_1" };
            start.Friends.Add(new SportsmanState { FacebookId = "friend_1" });
            core.Process(start);
            Assert.True(club.IsFriendOccupied("friend_1"));

            core.Process(new CommandClubCompleteMission { MissionId = "mission_1" });
            Assert.Empty(events);

            var mission = core.State.ClubMissions[0];
            mission.Timestamp = DateTime.UtcNow.AddHours(-2).Ticks;
            mission.Result = true;
            core.Process(new CommandClubCompleteMission { MissionId = "mission_1" });
            core.Process(new CommandClubGiveRevenue { MissionId = "mission_1" });
            core.Process(new CommandClubGiveRevenue { MissionId = "mission_1" });
            core.Process(new CommandRemoveClubMission { MissionId = "mission_1" });

            Assert.Equal(new[] { "completed mission_1", "revenue rev_club_1", "removed mission_1" }, events);
            Assert.Equal(500 + 100, core.State.Ingame);
            Assert.Empty(core.State.ClubMissions);
        }

        [Fact]
        public void TowerFightsClimbScoreAndFallBack()
        {
            var core = NewCore();
            var tower = core.Context.MkTowerModule;
            var results = new List<TowerResult>();
            var lost = 0;
            tower.PointsCalculated += results.Add;
            tower.TowerLost += mode => lost++;

            core.Process(new CommandStartTower());
            Assert.True(tower.IsStarted);
            Assert.Equal("tower_1", tower.CurrentLevelId);

            // A flawless win with 2 hits and 1 block: 100 + 50 + 20 + 5; the next floor counts 10% more: (100 + 50 + 10) * 1.1.
            core.Process(Fight(tower.CurrentLevelId, EloRatingGameResult.Win, 2, 1));
            Assert.Equal(175, results[0].TotalPoints);
            Assert.Equal(1, tower.TotalWins);
            Assert.Equal("tower_2", tower.CurrentLevelId);
            core.Process(Fight(tower.CurrentLevelId, EloRatingGameResult.Win, 1));
            Assert.Equal(175 + 176, tower.MkPoints);

            core.Process(new CommandGetTowerStepRevenue { stepId = "tower_step_1" });
            core.Process(new CommandGetTowerStepRevenue { stepId = "tower_step_1" });
            core.Process(new CommandGetTowerStepRevenue { stepId = "tower_step_2" });
            Assert.Equal(100, core.State.TowerMoney);

            core.Process(new CommandPvpProcessResults { CurrentLevel = tower.CurrentLevelId, Result = EloRatingGameResult.Lose, OpponentHits = 3 });
            Assert.Equal(1, lost);
            Assert.Equal(0, tower.TotalWins);
            Assert.Equal(2, tower.LastTowerLevel);
        }

        [Fact]
        public void ATowerWinGivesItsLevelsRewardCardsAndALossNone()
        {
            var core = NewCore();
            var rewards = 0;
            core.Context.CardDropModule.OnGiveReward += (cards, state) => rewards++;
            core.Process(new CommandStartTower());

            core.Process(Fight("tower_1", EloRatingGameResult.Win));
            core.Process(Fight("tower_2", EloRatingGameResult.Lose));

            Assert.Equal(1, rewards);
        }

        [Fact]
        public void TheTowerEndsWithItsPeriod()
        {
            var core = NewCore();
            var tower = core.Context.MkTowerModule;
            var completed = 0;
            tower.TowerCompleted += () => completed++;

            core.Process(new CommandStartTower());
            core.Process(new CommandEndTower());
            core.Process(new CommandEndTower());

            Assert.False(tower.IsStarted);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void ALostTowerRoundIsFoughtAgainForAnAdThenForRealMoney()
        {
            var core = NewCore();
            var tower = core.Context.MkTowerModule;
            var paid = 0;
            tower.TowerAgainRoundPayed += () => paid++;

            core.Process(new CommandAgainTowerRoundUse());
            Assert.Equal(10, core.State.Real);
            core.Process(new CommandAgainTowerRoundUse());
            Assert.Equal(0, core.State.Real);
            core.Process(new CommandAgainTowerRoundUse());

            Assert.Equal(2, paid);
            Assert.Equal(2, tower.LastTowerAgainStep);
        }
    }
}
