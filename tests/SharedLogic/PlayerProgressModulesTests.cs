// Rules of the shared logic modules (money, styles, properties, lockers, energy, tutorial, daily rewards, campaign,
// identity, notifications, compensation), each run as the client runs it: a command through SharedLogicCore.Process on a
// new player's state made from the game's definitions file.
using System;
using System.IO;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using S;
using Xunit;

namespace Tests
{
    public class PlayerProgressModulesTests
    {
        private static Definitions _defs;

        private static Definitions LoadDefs()
        {
            if (_defs == null)
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "src", "Assets", "Resources", "Definitions.json")))
                {
                    dir = dir.Parent;
                }
                Assert.NotNull(dir);
                _defs = Definitions.FromJson(File.ReadAllText(Path.Combine(dir.FullName, "src", "Assets", "Resources", "Definitions.json")));
            }
            return _defs;
        }

        private static SharedLogicCore NewCore()
        {
            var defs = LoadDefs();
            return new SharedLogicCore(DefaultState.CreateDefaultState(defs, 1), defs);
        }

        [Fact]
        public void SetStyleChangesToAnOwnedStyleOnly()
        {
            var core = NewCore();
            core.State.Styles.Find(x => x.Id == "italian").StateStyle = ItemStyleState.Opened;
            var changed = 0;
            core.Context.StyleModule.OnStyleChanged += () => changed++;

            core.Process(new CommandSetStyle { StyleId = "russian" });
            Assert.Equal("classic", core.Context.StyleModule.CurrentStyleId);

            core.Process(new CommandSetStyle { StyleId = "italian" });
            Assert.Equal("italian", core.Context.StyleModule.CurrentStyleId);
            Assert.Equal(1, changed);
        }

        // One active action per slot: the action picked is opened when it wasn't and becomes its slot's active one.
        [Fact]
        public void APickedActionBecomesTheActiveOneOfItsSlot()
        {
            var core = NewCore();
            Func<BattleActionType, bool> active = type => core.State.OpenedActions.Exists(x => x.Type == type && x.IsActivated);
            Assert.True(active(BattleActionType.Feint));
            Assert.DoesNotContain(core.State.OpenedActions, x => x.Type == BattleActionType.Beat);

            core.Process(new CommandSetActionActive { ActionType = BattleActionType.Beat });
            Assert.True(active(BattleActionType.Beat));
            Assert.False(active(BattleActionType.Feint));
            Assert.True(active(BattleActionType.Jab) && active(BattleActionType.Parry));
        }

        [Fact]
        public void PropertyThatCantBePaidIsNotBoughtAndChangesNothing()
        {
            var core = NewCore();
            var ingame = core.State.Ingame;
            var real = core.State.Real;

            core.Process(new CommandBuyProperty { PropertyId = "prop_sabre" });

            Assert.False(core.Context.PropertyModule.IsPropertyOwned("prop_sabre"));
            Assert.Equal(ingame, core.Context.MoneyModule.Ingame);
            Assert.Equal(real, core.Context.MoneyModule.Real);
        }

        [Fact]
        public void PropertyPaidIsOwnedAndItsPricesAreTaken()
        {
            var core = NewCore();
            core.State.Ingame = 1500;
            core.State.Real = 30;
            core.State.TowerMoney = 600;
            string got = null;
            core.Context.PropertyModule.OnGotProperty += id => got = id;

            core.Process(new CommandBuyProperty { PropertyId = "prop_sabre" });
            core.Process(new CommandBuyProperty { PropertyId = "prop_sabre" });

            Assert.True(core.Context.PropertyModule.IsPropertyOwned("prop_sabre"));
            Assert.Equal("prop_sabre", got);
            Assert.Equal(500, core.Context.MoneyModule.Ingame);
            Assert.Equal(30, core.Context.MoneyModule.Real);
            Assert.Equal(600, core.Context.MoneyModule.TowerMoney);
        }

        [Fact]
        public void GameMoneyPackIsPaidWithRealMoneyWhenThePlayerHasIt()
        {
            var core = NewCore();
            var realChanged = 0;
            core.Context.MoneyModule.OnRealChanged += () => realChanged++;

            core.Process(new CommandBuyMoney { PacketId = "soft_2" });
            Assert.Equal(10, core.Context.MoneyModule.Real);
            Assert.Equal(500, core.Context.MoneyModule.Ingame);
            Assert.Equal(0, realChanged);

            core.Process(new CommandBuyMoney { PacketId = "soft_1" });
            Assert.Equal(0, core.Context.MoneyModule.Real);
            Assert.Equal(1500, core.Context.MoneyModule.Ingame);
            Assert.Equal(1, realChanged);
        }

        [Fact]
        public void FullEnergyIsBoughtForRealMoneyOnlyWhenAffordable()
        {
            var core = NewCore();
            var now = DateTime.UtcNow;
            core.State.Energy = 0;
            core.State.EnergyTimestamp = now.Ticks;
            core.State.Real = 9;

            core.Process(new CommandEnergyBuyFull());
            Assert.Equal(0, core.Context.EnergyModule.Amount(now));
            Assert.Equal(9, core.Context.MoneyModule.Real);

            core.State.Real = 12;
            core.Process(new CommandEnergyBuyFull());
            Assert.True(core.Context.EnergyModule.IsFullEnergy(now));
            Assert.Equal(2, core.Context.MoneyModule.Real);
        }

        [Fact]
        public void EnergyComesBackOneTokenPerRestorePeriod()
        {
            var core = NewCore();
            var energy = core.Context.EnergyModule;
            var now = DateTime.UtcNow;
            var period = TimeSpan.FromSeconds(core.Defs.ConstantSettings.EnergyRestoreSeconds);

            Assert.True(energy.Spend(now));
            Assert.True(energy.Spend(now));
            Assert.True(energy.HasSpentEnergy);
            Assert.Equal(energy.MaxEnergy - 2, energy.Amount(now));
            Assert.Equal(energy.MaxEnergy - 1, energy.Amount(now + period));
            Assert.Equal(period + period, energy.TimeToFullTank(now));
            Assert.True(energy.IsFullEnergy(now + period + period));
        }

        [Fact]
        public void DailyRewardIsGivenOnceADay()
        {
            var core = NewCore();
            RevenueDef given = null;
            core.Context.DailyRewardsModule.OnDailyRewardGiven += r => given = r;

            core.Process(new CommandClaimDailyReward());
            Assert.Equal("rev_daily_1", given.Id);
            Assert.Equal(550, core.Context.MoneyModule.Ingame);
            Assert.Equal(1, core.Context.DailyRewardsModule.GetCurrentDay());

            given = null;
            core.Process(new CommandClaimDailyReward());
            Assert.Null(given);
            Assert.Equal(550, core.Context.MoneyModule.Ingame);

            core.State.DailyRewardTimestamp = DateTime.UtcNow.AddDays(-1).Ticks;
            Assert.Equal(2, core.Context.DailyRewardsModule.GetCurrentDay());
            core.Process(new CommandClaimDailyReward());
            Assert.Equal("rev_daily_2", given.Id);
            Assert.Equal(650, core.Context.MoneyModule.Ingame);
        }

        [Fact]
        public void TutorialFlagsAndStepsAreSetOnce()
        {
            var core = NewCore();
            var tutorial = core.Context.TutorialModule;
            var raised = 0;
            tutorial.OnTutorialFlagSet += f => raised++;

            core.Process(new CommandTutorInfoPassed { Flag = TutorialFlags.Tutorial });
            core.Process(new CommandTutorInfoPassed { Flag = TutorialFlags.Tutorial });
            Assert.True(tutorial.IsStepPassed(TutorialFlags.Tutorial));
            Assert.Equal(1, raised);

            core.Process(new CommandSetNewPlayerMetaTutorialStepPassed { flag = MetaTutorialNewPlayersFlags.AppearedOnMap });
            Assert.True(tutorial.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.AppearedOnMap));
            Assert.Equal(MetaTutorialNewPlayersFlags.AppearedOnMap, tutorial.CurrentStepOfMetaNewPlayerTutorial);
            Assert.Equal(ConcentrationTutorialPassedState.NewPlayer, tutorial.ConcentrationTutorialState);

            core.Process(new CommandSetNewPlayerMetaTutorialStepPassed { flag = MetaTutorialNewPlayersFlags.NewPlayersTutorialPassed });
            Assert.Equal(ConcentrationTutorialPassedState.Passed, tutorial.ConcentrationTutorialState);

            core.Process(new CommandActionLearned { Flag = TutorialActionFlags.BaseAttackFeint });
            Assert.True(tutorial.IsActionLearned(TutorialActionFlags.BaseAttackFeint));
        }

        // An action a move tutorial teaches (the feint, opened from the start) is learned by its tutorial's end only; an opened
        // action with no such tutorial (the jab) is learned, one not opened (the lunge) is not.
        [Fact]
        public void AnActionIsLearnedByTheEndOfTheTutorialThatTeachesIt()
        {
            var core = NewCore();
            var tutorial = core.Context.TutorialModule;
            Assert.True(tutorial.IsActionLearned(BattleActionType.Jab));
            Assert.False(tutorial.IsActionLearned(BattleActionType.Lunge));
            Assert.False(tutorial.IsActionLearned(BattleActionType.Feint));

            core.Process(new CommandActionLearned { Flag = TutorialActionFlags.BaseAttackFeint });
            Assert.True(tutorial.IsActionLearned(BattleActionType.Feint));
            Assert.False(tutorial.IsActionLearned(BattleActionType.Beat));
        }

        [Fact]
        public void UnlockingAStyleLockerOpensTheStyleAndNotifies()
        {
            var core = NewCore();
            string unlocked = null;
            core.Context.PlayerIdentity.OnLockerUnlocked += id => unlocked = id;

            core.Process(new CommandUnlockLocker { LockerId = "style_italian_locker" });

            Assert.False(core.Context.LockerModule.IsLocked("style_italian_locker"));
            Assert.Equal("style_italian_locker", unlocked);
            Assert.Equal(ItemStyleState.Opened, core.State.Styles.Find(x => x.Id == "italian").StateStyle);
            Assert.Equal(ItemStyleState.Locked, core.State.Styles.Find(x => x.Id == "russian").StateStyle);
            var notification = Assert.Single(core.Context.NotificationModule.GetNotifications());
            Assert.Equal("italian", notification.CommanOpenNewStyle.StyleId);
        }

        // The intro's end moves a new player on to the new players' meta tutorial, at its first main menu step; once only.
        [Fact]
        public void TheIntrosEndStartsANewPlayersMetaTutorialAtTheFirstMainMenu()
        {
            var core = NewCore();
            var tutorial = core.Context.TutorialModule;

            core.Process(new CommandTutorInfoPassed { Flag = TutorialFlags.OldMenuTutorialDone });
            Assert.Equal(ConcentrationTutorialPassedState.FullTutorialRequired, tutorial.ConcentrationTutorialState);
            Assert.True(tutorial.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.FirstMainMenu));

            core.Process(new CommandSetNewPlayerMetaTutorialStepPassed { flag = MetaTutorialNewPlayersFlags.NewPlayersTutorialPassed });
            core.Process(new CommandTutorInfoPassed { Flag = TutorialFlags.OldMenuTutorialDone });
            Assert.Equal(ConcentrationTutorialPassedState.Passed, tutorial.ConcentrationTutorialState);
        }

        [Fact]
        public void CampaignWinPassesTheLevelAndOpensTheNextWithItsLockers()
        {
            var core = NewCore();
            var campaign = core.Context.CampaignModule;
            var opened = new System.Collections.Generic.List<string>();
            campaign.OnUnlockCampaignEvent += opened.Add;
            var results = 0;
            campaign.EventPostBattleMessage += r => results++;

            core.Process(new CommandUnlockAll
            {
                CommandPvpProcessResults = new CommandPvpProcessResults { Result = EloRatingGameResult.Win, CurrentLevel = "stage_1_city1_1" }
            });

            Assert.Equal(EventState.Completed, campaign.GetLevelState("stage_1_city1_1").EventState);
            Assert.Equal(EventState.Available, campaign.GetLevelState("stage_1_city1_2").EventState);
            Assert.Equal("stage_1_city1_1", campaign.GetLevelState("stage_1_city1_2").OldId);
            Assert.Contains("stage_1_city1_2", opened);
            Assert.True(campaign.IsNewEventUnlocked);
            Assert.Equal(1, results);
            Assert.Equal(600, core.Context.MoneyModule.Ingame);
            Assert.False(core.Context.LockerModule.IsLocked("customizationlocker"));
            Assert.False(core.Context.LockerModule.IsLocked("TierA_lock4"));
            Assert.True(core.Context.LockerModule.IsLocked("TierA_lock3"));

            core.Process(new CommandNewLevelAnimationPassed());
            core.Process(new CommandClearOldLevelId());
            Assert.False(campaign.IsNewEventUnlocked);
            Assert.Null(campaign.GetLevelState("stage_1_city1_2").OldId);
        }

        // The tier's cup (its ladder step) opens as the current level with the last of its events; started, its first stage
        // opens; each stage won opens the next, the last passes the cup, which opens the next tier.
        [Fact]
        public void CampaignCupOpensAfterTheTiersEventsAndItsLastStageWonPassesItAndOpensTheNextTier()
        {
            var core = NewCore();
            var campaign = core.Context.CampaignModule;
            Func<string, EventState> state = id => campaign.GetLevelState(id).EventState;
            Action<string> win = id => core.Process(new CommandPvpProcessResults { CurrentLevel = id, Result = EloRatingGameResult.Win });
            win("stage_1_city1_1");
            win("stage_1_city1_2");
            Assert.Equal(EventState.Locked, state("ladder1_group"));
            win("stage_1_city1_3");
            Assert.Equal(EventState.Current, state("ladder1_group"));
            Assert.True(campaign.IsBossFightAvailable);
            Assert.Equal(EventState.Locked, state("regional_1"));
            Assert.True(core.Defs.LevelDefsById["ladder1_group"].IsMultiStaged(core.Defs));
            Assert.False(core.Defs.LevelDefsById["stage_1_city1_1"].IsMultiStaged(core.Defs));

            core.Process(new CommandResetCampaignStep { Tier = CampaignTier.City1, Step = 1 });
            Assert.Equal(EventState.Available, state("ladder1_group_1"));
            Assert.Equal(EventState.Locked, state("ladder1_group_2"));
            win("ladder1_group_1");
            win("ladder1_group_2");
            Assert.Equal(EventState.Available, state("ladder1_group_3"));
            Assert.Equal(EventState.Current, state("ladder1_group"));
            win("ladder1_group_3");
            Assert.Equal(EventState.Completed, state("ladder1_group"));
            Assert.Equal(EventState.Available, state("regional_1"));
            Assert.Equal((int) CampaignTier.Regional, campaign.GetCurrentTier());
            Assert.DoesNotContain(core.State.Levels, x => x.Id == "tower_1"); // the state holds the campaign's levels only
        }

        [Fact]
        public void CampaignMessagesAndEventTypesAreRemembered()
        {
            var core = NewCore();

            core.Process(new CommandMessageEventReceived { MessageEventId = "tutorial_tower" });
            core.Process(new CommandSetEventTypePlayed { CurrentLevel = "stage_1_city1_1" });
            core.Process(new CommandSetEventTypePlayed { EventType = CampaignEventType.Mega });

            Assert.True(core.Context.CampaignModule.IsMessageEventReceived("tutorial_tower"));
            Assert.True(core.Context.Queries.IsEventTypePlayed(CampaignEventType.Standard));
            Assert.True(core.Context.Queries.IsEventTypePlayed(CampaignEventType.Mega));
        }

        [Fact]
        public void RegistrationSetsNameAndCountry()
        {
            var core = NewCore();
            var identity = core.Context.PlayerIdentity;
            var names = 0;
            var countries = 0;
            identity.OnChangePlayerName += () => names++;
            identity.OnChangePlayerCountry += () => countries++;

            core.Process(new CommandRegistration { Name = "Anna", Country = "ita", SetHomeCountry = true });
            core.Process(new CommandRegistration { Name = null, Country = "fra" });

            Assert.Equal("Anna", identity.PlayerName);
            Assert.Equal("fra", identity.PlayerCountry);
            Assert.Equal("ita", identity.HomeCountry);
            Assert.Equal(1, names);
            Assert.Equal(2, countries);
        }

        [Fact]
        public void NotificationsAreQueuedAndRemovedByIndex()
        {
            var core = NewCore();

            core.Process(new NotificationContainer { CommandMenuUnlockNotification = new CommandMenuUnlockNotification { menuId = "Shop" } });
            core.Process(new NotificationContainer { CommandMoneyReceiveNotification = new CommandMoneyReceiveNotification { revenueId = "rev_daily_1" } });
            core.Process(new CommandRemoveNotificationToIndex { index = 0 });
            core.Process(new CommandRemoveNotificationToIndex { index = 5 });

            var left = Assert.Single(core.Context.NotificationModule.GetNotifications());
            Assert.Equal("rev_daily_1", left.CommandMoneyReceiveNotification.revenueId);
        }

        [Fact]
        public void CompensationIsGivenOnce()
        {
            var core = NewCore();
            var shown = 0;
            core.Context.CompensationModule.CompensationCompleted += cards => shown += cards.Count;

            core.Process(new CommandGiveCompensation());
            core.Process(new CommandGiveCompensation());

            Assert.Equal(1500, core.Context.MoneyModule.Ingame);
            Assert.Equal(30, core.Context.MoneyModule.Real);
            Assert.Equal(2, shown);
        }
    }
}
