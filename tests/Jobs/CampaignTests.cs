// The campaign (job): from the main menu to the campaign map (MainMenuScreen.ToCampaign, CampaignMMXScreen), its first open
// level (CampaignMMXEventModel.StartFight), the fight (GameBBMediator and its FSM, StandardRound, the sportsmen), the result
// screen (BattleResultScreen, CommandPvpProcessResults through the shared logic) and back to the map.
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using Fencing;
using Fencing.UI.Screens.BattleResultScreen;
using PestelLib.UI;
using S;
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
            UnityEngine.Input.SetMouseButton(0, true);
            _game.Frames(1);
            UnityEngine.Input.SetMouseButton(0, false);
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

            var map = Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
            var onScreen = map.GetCurrentTierViewModel().EventsOnScreen.Items.ToList();
            Assert.True(onScreen.Single(e => e.Id == FirstLevel).Passed);
            Assert.Equal("stage_1_city1_2", onScreen.First(e => !e.Locked && !e.Passed).Id);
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

        // The city's third level won opens the next tier: the world map shows the flight to its country (CitiesMap), a tap on
        // the map goes back to the campaign on the new tier. The fights end as the pause screen's debug win ends them.
        [Fact]
        public void TheThirdWinFliesOverTheWorldMapToTheNextTier()
        {
            _game.StartAtMainMenu().ToCampaign();
            _game.Frames(60);
            for (var won = 0; won < 3; won++)
            {
                var level = (CampaignMMXEventModel)Assert.IsType<CampaignMMXScreen>(_game.TopScreen).GetCurrentTierViewModel()
                    .EventsOnScreen.Items.First(e => !e.Locked && !e.Passed).Model;
                level.OnSelect();
                _game.Frames(60);
                level.StartFight();
                _game.Frames(10 * FrameRate);
                _game.Resolve<GameBBMediator>().RoundLogic.DbgFinishBattle(EloRatingGameResult.Win);
                _game.Frames(5 * FrameRate);
                UnityEngine.Input.SetMouseButton(0, true);
                _game.Frames(1);
                UnityEngine.Input.SetMouseButton(0, false);
                _game.Frames(5 * FrameRate);
                Assert.IsType<BattleResultScreen>(_game.TopScreen).Continue();
                _game.Frames(10 * FrameRate);
            }

            Assert.True(_game.Resolve<CityGrid>().Map.IsShown());
            UnityEngine.Input.SetTouches(new UnityEngine.Touch { phase = UnityEngine.TouchPhase.Began });
            _game.Frames(1);
            UnityEngine.Input.SetTouches();
            _game.Frames(4 * FrameRate);
            var tier = Assert.IsType<CampaignMMXScreen>(_game.TopScreen).GetCurrentTierViewModel();
            Assert.Equal(CampaignTier.Regional, tier.Id);
            Assert.Equal("regional_1", tier.EventsOnScreen.Items.First(e => !e.Locked && !e.Passed).Id);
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
    }
}
