// The fight kinds (job): the campaign levels of each kind of round GameBBMediator.InitRoundLogic makes, from the map: the
// sabre fight (SabreRound, BattleInputSabreScreen, the right of way), the slide-tap QTE training (SlideTapRound,
// TrainingProcessScreen, QTESequenceGenerator) and the one-touch, non-stop and infinite-hits rounds on the standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using Fencing;
using Fencing.UI.Screens.BattleResultScreen;
using PestelLib.UI;
using S;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class FightKindsTests : IDisposable
    {
        private const int FrameRate = 30;

        private readonly GameSession _game = new GameSession();
        private List<string> _exceptions;

        public void Dispose()
        {
            _game.Dispose();
        }

        // Main menu → the map, with the first level won (its result given as the result screen gives it; the campaign test
        // plays it), which opens the levels of the other kinds beside the second → the level's fight, to its round's start. From
        // here on the game's code logs no exception.
        private GameBBMediator StartLevel(string id)
        {
            var menu = _game.StartAtMainMenu();
            _exceptions = _game.WatchExceptions();
            _game.Execute(new CommandPvpProcessResults { Result = EloRatingGameResult.Win, CurrentLevel = "stage_1_city1_1" });
            _game.Frames(10 * FrameRate); // the first win's achievement closes by itself
            menu.ToCampaign();
            _game.Frames(60);
            _game.TapAwayNotifications(); // the won level's reward, shown over the map

            var map = Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
            var level = (CampaignMMXEventModel) map.GetCurrentTierViewModel().EventsOnScreen.Items.Single(e => e.Id == id && !e.Locked).Model;
            level.OnSelect();
            _game.Frames(60);
            var mediator = _game.Resolve<GameBBMediator>();
            var started = false;
            Action onStarted = () => started = true;
            mediator.OnRoundStarted += onStarted;
            level.StartFight();
            for (var i = 0; i < 20 * FrameRate && !started; i++)
            {
                _game.Frames(1);
            }
            mediator.OnRoundStarted -= onStarted;
            _game.Frames(1);
            Assert.True(mediator.IsInFight);
            Assert.Equal(id, mediator.CurrentLevelId);
            return mediator;
        }

        private T Input<T>()
        {
            return Assert.IsType<T>(_game.Resolve<Gui>().Get<BattleInputContainerScreen>().InputScreen);
        }

        // The sabre's right of way: the attack passes from one fencer to the other every 5 s, or after the attacker's strike;
        // the input's attack button shows whose it is. The sword's hit is the test's: when the player's sword is out (Damager
        // active, from the clip's HitStart) it raises the damager's OnIntersect, as the saber's raycast does; the round's rules
        // do the rest (the opponent may parry it). The player strikes each time the attack is theirs until a hit scores.
        [Fact]
        public void TheSabreFightsAttackerScoresAndPassesTheAttack()
        {
            var mediator = StartLevel("stage_1_city1_sabre");
            var round = Assert.IsType<SabreRound>(mediator.RoundLogic);
            var input = Input<BattleInputSabreScreen>();
            var view = GameSession.ViewModel<BattleInputContext>(input);
            var attack = mediator.Player.GetComponent<PlayerAttack>();

            for (var strikes = 0; strikes < 10 && mediator.Player.Hits == 0; strikes++)
            {
                for (var i = 0; i < 10 * FrameRate && round.Attacker != mediator.Player; i++)
                {
                    _game.Frames(1);
                }
                Assert.Same(mediator.Player, round.Attacker);
                Assert.Equal(BattleActionType.SabreAttack_Your, view.AttackAction.Type);

                input.ClickAction(0);
                for (var i = 0; i < FrameRate && !attack.Damager.enabled; i++)
                {
                    _game.Frames(1);
                }
                attack.Damager.OnIntersect(null);
                _game.Frames(1);

                Assert.Equal(attack.LastHitResult == HitResult.HIT ? 1 : 0, mediator.Player.Hits);
                Assert.Same(mediator.Opponent, round.Attacker);
                Assert.Equal(BattleActionType.SabreAttack_Alien, view.AttackAction.Type);
            }

            Assert.Equal(1, mediator.Player.Hits);
            Assert.Empty(_exceptions);
        }

        // The QTE training: after its countdown the attacks and defences to tap run along the sequences; the user taps the
        // button of each one as it crosses the check area. Without a mistake the round runs its time out and the training is
        // won (SlideTapRound.OnTimeRunsOut).
        [Fact]
        public void TheSlideTapTrainingTappedWithoutMistakesIsWon()
        {
            var mediator = StartLevel("stage_1_city1_sliding_tap");
            Assert.IsType<SlideTapRound>(mediator.RoundLogic);
            var input = Input<BattleInputTapSlideScreen>();
            var training = _game.Resolve<Gui>().Get<TrainingProcessScreen>();
            var view = training.GetComponent<TrainingProcessContext>();

            var tapped = 0;
            for (var i = 0; i < 100 * FrameRate && mediator.IsInFight; i++)
            {
                var active = UnityEngine.Object.FindObjectsOfType<QTESequenceElementModel>().FirstOrDefault(e => e.State == QTESequenceElementState.Active);
                if (active != null)
                {
                    input.ClickAction(active.Type == QTESequenceElementType.Attack ? 0 : 2);
                    tapped++;
                    Assert.Equal(QTESequenceElementState.Success, active.State);
                }
                _game.Frames(1);
            }

            Assert.True(tapped > 10);
            Assert.Equal(5, view.Mistakes);

            // The win's cutscene: a tap skips it to the result.
            _game.Frames(5 * FrameRate);
            _game.Tap();
            _game.Frames(5 * FrameRate);
            Assert.Equal(EloRatingGameResult.Win, Assert.IsType<BattleResultScreen>(_game.TopScreen).Result);
            Assert.Empty(_exceptions);
        }

        // The realtime kinds on the standard input, one hit of the player's handed to the round (as the campaign test does):
        // one touch ends the round with its point, non-stop counts it as a point and fights on, infinite hits only counts it.
        [Theory]
        [InlineData("stage_1_city1_one_touch", typeof(OneTouchRound), 1, false)]
        [InlineData("stage_1_city1_non_stop", typeof(NonStopRound), 1, true)]
        [InlineData("stage_1_city1_infinite", typeof(InfiniteHitsRound), 0, true)]
        public void TheRealtimeKindsCountAHitByTheirRule(string levelId, Type roundType, int points, bool fightsOn)
        {
            var mediator = StartLevel(levelId);
            Assert.IsType(roundType, mediator.RoundLogic);
            Input<BattleInputStandardScreen>().ClickAction(0);
            _game.Frames(5);

            mediator.RoundLogic.AddPlayerHit(mediator.Player.GetSlotAction(BattleActionSlot.Attack));
            _game.Frames(5);

            Assert.Equal(1, mediator.Player.Hits);
            Assert.Equal(points, mediator.Player.Points);
            Assert.Equal(fightsOn, mediator.IsInFight);
            Assert.Empty(_exceptions);
        }
    }
}
