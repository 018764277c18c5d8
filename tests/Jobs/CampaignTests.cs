// The campaign (job): from the main menu to the campaign map (MainMenuScreen.ToCampaign, CampaignMMXScreen), its first open
// level (CampaignMMXEventModel.StartFight), the fight (GameBBMediator and its FSM, StandardRound, the sportsmen), the result
// screen (BattleResultScreen, CommandPvpProcessResults through the shared logic) and back to the map; the tier's cup and its
// bracket (FixtureListScreen); the levels' story messages (CampaignMessagesManager, MessageEventNotification).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using Fencing;
using Fencing.UI.Screens.BattleResultScreen;
using PestelLib.Localization;
using PestelLib.UI;
using S;
using SM.Core.Unity;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class CampaignTests : IDisposable
    {
        private const int FrameRate = 30;
        private const string FirstLevel = "stage_1_city1_1";

        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        // Main menu → the campaign button → the map, whose first open level is the only one open; the tap on it selects it.
        private CampaignMMXEventModel OpenFirstLevel()
        {
            var menu = _game.StartAtMainMenu();
            menu.ToCampaign();
            _game.Frames(60);

            var map = Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
            var onScreen = map.GetCurrentTierViewModel().EventsOnScreen.Items.ToList();
            var first = onScreen.First(e => !e.Locked && !e.Passed);
            Assert.Equal(FirstLevel, first.Id);
            Assert.All(onScreen.Skip(1), e => Assert.True(e.Locked));
            var level = (CampaignMMXEventModel) first.Model;
            level.OnSelect();
            _game.Frames(60);
            Assert.True(first.Selected);
            return level;
        }

        private string Caption(string messageId)
        {
            return _game.Resolve<LocalizationData>().Get(_game.Core.Defs.MessageEventsById[messageId].CaptionId);
        }

        // The user's path through a won fight. One step is the test's: the engine stand-in plays no animations, and the
        // sportsmen move and strike by theirs (root motion, animation events, the saber's raycasts against the hit boxes), so no
        // hit can land; the test reports each of the player's hits to the round as PlayerAttack.OnIntersect does through
        // StandardRound.OnPlayerDealsDamage (RoundLogic.AddPlayerHit). Everything else is the game's own path.
        [Fact]
        public void FirstLevelWonIsCompletedGivesItsRevenueAndOpensTheNextOnTheMap()
        {
            var level = OpenFirstLevel();
            var core = _game.Core;
            var revenue = core.Context.CampaignModule.GetRevenue(EloRatingGameResult.Win, FirstLevel);
            var ingame = core.Context.MoneyModule.Ingame;
            var experience = core.State.Experience;

            level.StartFight();
            _game.Frames(10 * FrameRate);
            var mediator = _game.Resolve<GameBBMediator>();
            Assert.True(mediator.IsInFight);
            Assert.IsType<StandardRound>(mediator.RoundLogic);
            // The UI takes taps while the round runs: the fight's input is not suspended.
            Assert.True(_game.Resolve<UnityEngine.EventSystems.EventSystem>().enabled);
            var input = Assert.IsType<BattleInputStandardScreen>(_game.Resolve<Gui>().Get<BattleInputContainerScreen>().InputScreen);

            input.ClickRight(true);
            input.ClickAction(0);
            _game.Frames(5);
            var attack = mediator.Player.GetSlotAction(BattleActionSlot.Attack);
            Assert.Equal(attack.Type, mediator.Player.GetComponent<PlayerAttack>().CurrentAction.Type);

            var fsm = mediator.GetComponent<GameBBMediatorFSMHolder>().Fsm;
            for (var i = 0; i < 90 && fsm.state != GameBBMediatorFSM.FsmState.BattleResult; i++)
            {
                if (mediator.IsInFight)
                {
                    mediator.RoundLogic.AddPlayerHit(attack);
                }
                _game.Frames(FrameRate);
            }
            Assert.Equal(GameBBMediatorFSM.FsmState.BattleResult, fsm.state);

            // The win's cutscene: a tap skips it to the result (the achievement for a first win closes by itself).
            _game.Tap();
            _game.Frames(5 * FrameRate);

            var result = Assert.IsType<BattleResultScreen>(_game.TopScreen);
            Assert.Equal(EloRatingGameResult.Win, result.Result);
            var campaign = core.Context.CampaignModule;
            Assert.Equal(EventState.Completed, campaign.GetLevelState(FirstLevel).EventState);
            Assert.Equal(EventState.Available, campaign.GetLevelState("stage_1_city1_2").EventState);
            Assert.Equal(experience + revenue.Exp, core.State.Experience);
            Assert.True(core.Context.MoneyModule.Ingame >= ingame + revenue.Ingame);

            result.Continue();
            _game.Frames(10 * FrameRate);

            Assert.Contains("CardRewardScreen", _game.TapAwayNotifications()); // the won level's cards, shown over the map
            var map = Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
            var onScreen = map.GetCurrentTierViewModel().EventsOnScreen.Items.ToList();
            Assert.True(onScreen.Single(e => e.Id == FirstLevel).Passed);
            Assert.Equal("stage_1_city1_2", onScreen.First(e => !e.Locked && !e.Passed).Id);
        }

        // Fight input: a tap on attack once the back jump after a landed hit is over (the jump's clip is half a second) runs the
        // attack to its end, and the next tap is taken. The landing is the test's step: the damager's OnIntersect, as the saber's hit.
        [Fact]
        public void AFencerAttacksAgainAfterALandedHit()
        {
            OpenFirstLevel().StartFight();
            _game.Frames(10 * FrameRate);
            var mediator = _game.Resolve<GameBBMediator>();
            var input = Assert.IsType<BattleInputStandardScreen>(_game.Resolve<Gui>().Get<BattleInputContainerScreen>().InputScreen);
            var attack = mediator.Player.GetComponent<PlayerAttack>();
            input.ClickAction(0);
            for (var i = 0; i < FrameRate && !attack.Damager.enabled; i++)
            {
                _game.Frames(1);
            }
            attack.Damager.OnIntersect(null);
            _game.Frames(20);

            input.ClickAction(0);
            _game.Frames(5);
            Assert.NotNull(attack.CurrentAction);
            _game.Frames(2 * FrameRate);
            Assert.Null(attack.CurrentAction);
            input.ClickAction(0);
            _game.Frames(5);
            Assert.NotNull(attack.CurrentAction);
        }

        // The debug menu (ZentanoDebugMenu, a start-scene object): a tap on its cheat "Enable fast win", and the level's start wins
        // it at once (CampaignMMXEventModel's cheats), with the win's revenue.
        [Fact]
        public void TheDebugMenusFastWinWinsTheLevelAtItsStartWithItsRevenue()
        {
            var level = OpenFirstLevel();
            var core = _game.Core;
            var ingame = core.Context.MoneyModule.Ingame;
            var revenue = core.Context.CampaignModule.GetRevenue(EloRatingGameResult.Win, FirstLevel);
            var debugMenu = UnityEngine.Object.FindObjectOfType<ZentanoDebugMenu>();
            var root = (DebugSubMenu) typeof(DebugMenu<ZentanoDebugMenu>).GetField("m_root", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(debugMenu);
            var cheats = (DebugSubMenu) root.Items.Single(x => x.Name == "Cheats");
            ((DebugMenuButton) cheats.Items.Single(x => x.Name == "Enable fast win")).Press();

            level.StartFight();
            _game.Frames(60);

            Assert.False(_game.Resolve<GameBBMediator>().IsInFight);
            Assert.Equal(EventState.Completed, core.Context.CampaignModule.GetLevelState(FirstLevel).EventState);
            Assert.True(core.Context.MoneyModule.Ingame >= ingame + revenue.Ingame);
        }

        // The arena's presentation and the replay: the referee's call, a hit's sound, the points on the scoreboard (the unit
        // digit's quad shows the digit's column of the digits texture), and the match's winning touch replayed by a camera
        // under the player, the HUD hidden.
        [Fact]
        public void TheArenaCallsAndScoresTheFightAndTheWinningTouchIsReplayed()
        {
            OpenFirstLevel().StartFight();
            _game.Frames(10 * FrameRate);
            var mediator = _game.Resolve<GameBBMediator>();
            var attack = mediator.Player.GetSlotAction(BattleActionSlot.Attack);
            Assert.True(MasterAudio.IsSoundGroupPlaying("VO_Allez"));
            mediator.RoundLogic.AddPlayerHit(attack);
            _game.Frames(10);
            Assert.True(MasterAudio.IsSoundGroupPlaying("CharHit"));

            var gui = _game.Resolve<Gui>();
            Func<UnityEngine.Component, bool> shown = screen => screen != null && screen.gameObject.activeSelf;
            for (var i = 0; i < 90 && !shown(gui.Get<ReplayScreen>()); i++)
            {
                if (mediator.IsInFight)
                {
                    mediator.RoundLogic.AddPlayerHit(attack);
                }
                _game.Frames(FrameRate);
            }

            Assert.True(shown(gui.Get<ReplayScreen>()));
            Assert.Equal("ReplayCamera", _game.Resolve<CameraStack>().TopCamera.gameObject.tag);
            Assert.False(shown(gui.Get<HUDScreen>()));
            var unit = UnityEngine.Object.FindObjectOfType<ArenaHitDigits>().transform.Find("_plrDigitUnitMesh");
            Assert.Equal(0.09f * mediator.RoundLogic.GetPlayerPoints(), unit.GetComponent<UnityEngine.MeshFilter>().mesh.uv[3].x, 4);
        }

        [Fact]
        public void FightLeftToRunOutIsADrawThatLeavesTheLevelOpenAndGoesBackToTheMap()
        {
            var level = OpenFirstLevel();
            var ingame = _game.Core.Context.MoneyModule.Ingame;

            level.StartFight();
            _game.Frames(10 * FrameRate);
            var mediator = _game.Resolve<GameBBMediator>();
            Assert.True(mediator.IsInFight);
            Assert.IsType<StandardRound>(mediator.RoundLogic);
            Assert.Equal(FirstLevel, mediator.CurrentLevelId);

            _game.Frames(90 * FrameRate);

            var result = Assert.IsType<BattleResultScreen>(_game.TopScreen);
            Assert.Equal(EloRatingGameResult.Draw, result.Result);
            Assert.Equal(EventState.Available, _game.Core.Context.CampaignModule.GetLevelState(FirstLevel).EventState);
            Assert.Equal(ingame, _game.Core.Context.MoneyModule.Ingame);

            result.Continue();
            _game.Frames(60);

            var map = Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
            Assert.True(mediator.IsInMenu);
            Assert.Equal(FirstLevel, map.GetCurrentTierViewModel().EventsOnScreen.Items.First(e => !e.Locked && !e.Passed).Id);
        }

        // The AI opponent (job): left alone, the computer's sportsman steps in from the start's 3 m to its attack distance
        // (AISportsman.CorrectDistance through AIInput; the steps' root motion, AnimatorAligner) and attacks (AIDecisionSimple).
        [Fact]
        public void OpponentLeftAloneStepsInAndAttacks()
        {
            var level = OpenFirstLevel();
            level.StartFight();
            _game.Frames(10 * FrameRate);
            var mediator = _game.Resolve<GameBBMediator>();
            Assert.True(mediator.IsInFight);
            var logged = UnityEngine.Debug.Lines.Count;
            var attacks = 0;
            mediator.Opponent.GetComponent<PlayerAttack>().OnActionRun += action => attacks += action.Def.Slot == BattleActionSlot.Attack ? 1 : 0;

            _game.Frames(20 * FrameRate);

            Assert.True(attacks > 0);
            Assert.DoesNotContain(UnityEngine.Debug.Lines.Skip(logged), l => l.StartsWith("Exception", StringComparison.Ordinal));
        }

        // Chance moments (job: fight input), with focus on (the focus tutorial passed): the player dodges the opponent's hit
        // (DefeatHitMinigameDetector, the SIDE_STEP action) and breaks its parry (OpponentBlockMinigameDetector through PlayerAttack.PreBlock). The hits are the
        // test's, as a landed sword's; the chances are made sure ones: the debug menu's "always evasions", a break chance of 100.
        [Fact]
        public void WithFocusTheOpponentsHitIsDodgedAndItsParryBroken()
        {
            var level = OpenFirstLevel();
            _game.Execute(new CommandTutorInfoPassed { Flag = TutorialFlags.FocusTutor });
            _game.Resolve<GameSessionData>().AlwayesEvasions = true;
            _game.Core.Defs.ConstantSettings.BaseBreak = 100;
            _game.Core.Defs.ConstantSettings.MaxBreakChance = 100;
            level.StartFight();
            _game.Frames(10 * FrameRate);
            var mediator = _game.Resolve<GameBBMediator>();
            var input = Assert.IsType<BattleInputStandardScreen>(_game.Resolve<Gui>().Get<BattleInputContainerScreen>().InputScreen);
            var player = mediator.Player.GetComponent<PlayerAttack>();
            var opponent = mediator.Opponent.GetComponent<PlayerAttack>();
            var logged = UnityEngine.Debug.Lines.Count;

            var dodged = false;
            var broken = false;
            for (var i = 0; i < 60 * FrameRate && !(dodged && broken); i++)
            {
                if (i % 45 == 0)
                {
                    input.ClickAction(0);
                }
                _game.Frames(1);
                if (!dodged && opponent.Damager.enabled && opponent.LastHitResult == HitResult.MISS)
                {
                    opponent.Damager.OnIntersect(mediator.Player.BodyConstructor.ChestHitBox);
                    Assert.Equal(HitResult.FAKE_MISS, opponent.LastHitResult);
                    Assert.Equal(BattleActionType.SIDE_STEP, player.CurrentAction.Type);
                    _game.Frames(FrameRate);
                    Assert.Null(player.CurrentAction); // the dodge is over: the fencer can act again
                    dodged = true;
                }
                if (player.Damager.enabled && opponent.IsInBlock)
                {
                    player.Damager.OnIntersect(mediator.Opponent.BodyConstructor.ChestHitBox);
                    broken = player.LastHitResult == HitResult.HIT;
                }
            }

            Assert.True(dodged);
            Assert.True(broken);
            Assert.DoesNotContain(UnityEngine.Debug.Lines.Skip(logged), l => l.StartsWith("Exception", StringComparison.Ordinal));
        }

        // The tier's events won by their results, as the result screen sends them; the map's cup button selects the cup, its start
        // shows the bracket (FixtureListScreen).
        private CampaignMMXScreen StartTheCup()
        {
            var menu = _game.StartAtMainMenu();
            foreach (var level in new[] { FirstLevel, "stage_1_city1_2", "stage_1_city1_3" })
            {
                _game.Execute(new CommandPvpProcessResults { CurrentLevel = level, Result = EloRatingGameResult.Win });
            }
            menu.ToCampaign();
            _game.Frames(5 * FrameRate); // the achievement for the first win closes by itself
            _game.TapAwayNotifications();
            var map = Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
            var city = map.GetCurrentTierViewModel();
            Assert.Equal(CampaignTier.City1, city.Id);
            Assert.True(city.IsOpenedBoss);
            Assert.Equal(new[] { "ladder1_group" }, city.Ladder.Items.Select(e => e.Id));

            map.OnCupClick();
            _game.Frames(60);
            var cup = city.EventsOnScreen.SelectedItem;
            Assert.Equal("ladder1_group", cup.Id);
            ((CampaignMMXEventModel) cup.Model).StartFight();
            _game.Frames(60);
            return map;
        }

        // The tier's cup (ladder1_group, the map's boss) opens with the last of its events; the bracket's three stages are fought
        // from it; the last stage's win passes the cup, the bracket is not shown again, the world map flies to the next tier, and
        // the user's touch brings the campaign back on it, opened.
        [Fact]
        public void TheCupOpensAfterTheTiersEventsAndItsBracketWonOpensTheNextTier()
        {
            StartTheCup();
            var exceptions = _game.WatchExceptions();
            for (var stage = 0; stage < 3; stage++)
            {
                var bracket = Assert.IsType<FixtureListScreen>(_game.TopScreen);
                Assert.Equal(stage, bracket.CurrentStageIndex());
                ((CampaignMMXEventModel) GameSession.ViewModel<FixtureListContext>(bracket).CurrentStage.Model).StartFightOnStage();
                _game.Frames(300);
                Assert.Equal("ladder1_group_" + (stage + 1), _game.Resolve<GameBBMediator>().CurrentLevelId);
                _game.EndTheFight(EloRatingGameResult.Win);
                _game.Resolve<Gui>().Get<BattleResultScreen>().Continue();
                _game.Frames(300);
                _game.TapAwayNotifications();
            }

            // The world map (CitiesMap) shows the flight to the new tier's country, the bracket gone; the user's touch goes back to
            // the campaign.
            Assert.True(_game.Resolve<CityGrid>().Map.IsShown());
            Assert.False(_game.Resolve<Gui>().Get<FixtureListScreen>().gameObject.activeSelf);
            UnityEngine.Input.SetTouches(new UnityEngine.Touch { phase = UnityEngine.TouchPhase.Began });
            _game.Frames(1);
            UnityEngine.Input.SetTouches();
            _game.Frames(4 * FrameRate);
            _game.TapAwayNotifications();

            var regional = Assert.IsType<CampaignMMXScreen>(_game.TopScreen).GetCurrentTierViewModel();
            Assert.Empty(exceptions);
            Assert.Equal(EventState.Completed, _game.Core.Context.CampaignModule.GetLevelState("ladder1_group").EventState);
            Assert.Equal(CampaignTier.Regional, regional.Id);
            Assert.False(regional.Locked);
            Assert.Equal("regional_1", regional.EventsOnScreen.Items.First(e => !e.Locked && !e.Passed).Id);
        }

        // The bracket's back button asks to give the cup up; yes shows the map again, the bracket gone; the cup's fight shows it
        // again.
        [Fact]
        public void GivingUpTheCupReturnsToTheMapWhereTheCupStartsAgain()
        {
            var map = StartTheCup();
            var bracket = Assert.IsType<FixtureListScreen>(_game.TopScreen);
            bracket.OnBackButtonPressed();
            _game.Frames(30);
            Assert.IsType<MessageBoxScreen>(_game.TopScreen).OnPressA();
            _game.Frames(60);
            Assert.Same(map, _game.TopScreen);
            Assert.False(bracket.gameObject.activeSelf);

            map.OnCupClick();
            _game.Frames(60);
            ((CampaignMMXEventModel) map.GetCurrentTierViewModel().EventsOnScreen.SelectedItem.Model).StartFight();
            _game.Frames(60);
            Assert.Same(bracket, _game.TopScreen);
        }

        // The story messages of a level (stage_1_city1_2): on its opening, over the map; before its fight, whose start waits for
        // the tap; before its first round, over the fight, whose round waits for the tap; after its defeat, on the map again.
        [Fact]
        public void ALevelsStoryMessagesShowOnItsOpeningBeforeItsFightAndRoundAndAfterItsDefeat()
        {
            const string level = "stage_1_city1_2";
            var menu = _game.StartAtMainMenu();
            _game.Execute(new CommandPvpProcessResults { CurrentLevel = FirstLevel, Result = EloRatingGameResult.Win });
            menu.ToCampaign();
            _game.Frames(5 * FrameRate);
            Assert.Contains(Caption(level + "_open"), _game.TapAwayNotifications()); // and the coach's question on PvP

            var map = Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
            var model = (CampaignMMXEventModel) map.GetCurrentTierViewModel().EventsOnScreen.Items.Single(e => e.Id == level).Model;
            model.OnSelect();
            _game.Frames(60);
            model.StartFight();
            _game.Frames(60);
            var mediator = _game.Resolve<GameBBMediator>();
            var message = Assert.IsType<MessageBoxEventScreen>(_game.TopScreen);
            Assert.Equal(Caption(level + "_before_battle"), message.GetViewModel.Caption);
            Assert.True(mediator.IsInMenu);

            message.Continue();
            _game.Frames(10 * FrameRate);
            message = Assert.IsType<MessageBoxEventScreen>(_game.TopScreen);
            Assert.Equal(Caption(level + "_before_round"), message.GetViewModel.Caption);
            Assert.Equal(level, mediator.CurrentLevelId);
            Assert.False(mediator.IsInFight);
            message.Continue();
            _game.Frames(5 * FrameRate);
            Assert.True(mediator.IsInFight);

            _game.EndTheFight(EloRatingGameResult.Lose);
            _game.Resolve<Gui>().Get<BattleResultScreen>().Continue();
            _game.Frames(10 * FrameRate);
            Assert.Equal(new[] { Caption(level + "_defeat") }, _game.TapAwayNotifications());
            Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
        }
    }
}
