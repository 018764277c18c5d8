/*
 * Training round played through TrainingProcessScreen instead of live fencing. The opponent's AI
 * is switched off, its model is disabled, and both animator aligners are set to ignore the other
 * side. The round timer always exists but only runs after the screen raises OnGameStarted. The
 * player wins by lasting until the timer runs out and loses as soon as the screen raises
 * OnGameFailed; either way, the winner's points jump straight to MaxPoints. Dispose restores the
 * AI mode and the constructors and closes the screen.
 */
using PestelLib.Log;
using PestelLib.UI;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class SlideTapRound : RoundLogicBase
    {
        [Dependency]
        private Gui _gui;

        [Dependency("Player")]
        private SportsmanConstructor _playerConstructor;

        [Dependency("Opponent")]
        private SportsmanConstructor _opponentConstructor;

        private TrainingProcessScreen _screen;
        private AIMode _defaultAiMode;

        public SlideTapRound(S.CampaignEventType battleMode) : base(battleMode)
        {
            ContainerHolder.Container.BuildUp(this);
            // The original AI mode is kept so that Dispose can restore it.
            _defaultAiMode = Opponent.BrainMode;
            Opponent.BrainMode = AIMode.Off;

            _playerConstructor.SubscribeOnModelChanged(OnPlayerModelChanged);
            _opponentConstructor.SubscribeOnModelChanged(OnOpponentModelChanged);

            // Unlike the realtime rounds, the timer is created even when RoundTime is 0 or less.
            this.RoundTimer = new RoundTimer(RoundTime);
            this.RoundTimer.OnTimerRunnedOut += OnTimeRunsOut;
        }

        public override  float FocusMultiplier
        {
            get
            {
                return 0f;
            }
        }

        public override bool IsJudgeVOEnabled()
        {
            return false;
        }

        public override void StopGame()
        {
            base.StopGame();
            RoundTimer.StopTimer();
        }
        
        public override void PrepareForBattle()
        {
            base.PrepareForBattle();

            this.Player.PrepareForBattle();
            this.Opponent.PrepareForBattle();
            this.Opponent.ResetPosition();
        }

        protected override BattleActionDispatcherBase GetActionDispatcher()
        {
            return new BattleActionDispatcherSlideTap();
        }

        public override void PrepareForNewRound()
        {
            this.Player.PrepareForNewRound();
            this.Opponent.ResetPosition();
            var fightingCameraSelector = ContainerHolder.Container.Resolve<FightingCameraSelector>();
            var dynamicCamera = fightingCameraSelector.UsedCamera.gameObject.GetComponent<DynamicCamera>();
            dynamicCamera.SetFollowTarget(_playerConstructor.transform);
            ConfirmRoundPrepared();
        }

        public override void StartRound()
        {
            base.StartRound();

            // base.StartRound starts the timer, so it is stopped again here; time only counts once
            // the screen reports that play has begun.
            RoundTimer.StopTimer();
            this._screen = this._gui.Show<TrainingProcessScreen>(GuiScreenType.UI, false, true);
            this._screen.Init(this);
            this._screen.OnGameFailed += this.OnGameFailed;
            this._screen.OnGameStarted += this.OnGameStarted;
        }

        public override void StopRound()
        {
            base.StopRound();
            this._screen.OnGameFailed -= this.OnGameFailed;
            this._gui.Close<TrainingProcessScreen>();
        }

        protected override void HitsOnChange()
        {
            if (IsMaxHits)
            {
                UpdatePoints();
                this.FinishRound();
            }
        }

        private void OnGameStarted()
        {
            _screen.OnGameStarted -= OnGameStarted;
            RoundTimer.RunTimer();
        }

        private void OnGameFailed()
        {
            // The failure counts as an opponent hit, which may finish the round through
            // HitsOnChange. UpdatePoints then gives the opponent MaxPoints.
            AddOpponentHit(null);
            UpdatePoints();
        }

        protected override void UpdatePoints()
        {
            // The winner gets MaxPoints at once, and a tie in hits goes to the opponent. Example:
            // 0 player hits against 1 opponent hit gives the opponent MaxPoints.
            if (Player.Hits > Opponent.Hits)
            {
                Player.Points = MaxPoints;
            }
            else
            {
                Opponent.Points = MaxPoints;
            }
        }

        protected override void OnTimeRunsOut()
        {
            base.OnTimeRunsOut();
            // Forces a player win. Hits are set to MaxHits against 0, and AddPlayerHit raises the
            // player to MaxHits plus one, so HitsOnChange finishes the round when MaxHits is above
            // 0. UpdatePoints then gives the player MaxPoints. Example: with MaxHits 1, hits end
            // at 2 against 0.
            _screen.FinishGame();
            Player.Hits = MaxHits;
            Opponent.Hits = 0;
            AddPlayerHit(null);
            UpdatePoints();
        }

        private void OnPlayerModelChanged()
        {
            _playerConstructor.AnimatorAligner.IgnoreOpponent = true;
        }

        private void OnOpponentModelChanged()
        {
            // The opponent stays hidden during training; Dispose enables it again.
            _opponentConstructor.AnimatorAligner.IgnoreOpponent = true;
            _opponentConstructor.SetEnabled(false);
        }

        public override void Dispose()
        {
            base.Dispose();

            Opponent.BrainMode = _defaultAiMode;
            RoundTimer.OnTimerRunnedOut -= OnTimeRunsOut;
            RoundTimer = null;
            if (_screen != null)
            {
                _screen.OnGameFailed -= OnGameFailed;
            }

            if (_playerConstructor != null)
            {
                _playerConstructor.AnimatorAligner.IgnoreOpponent = false;
                _playerConstructor.UnsubscribeOnModelChanged(OnPlayerModelChanged);
            }

            if (_opponentConstructor != null)
            {
                _opponentConstructor.UnsubscribeOnModelChanged(OnOpponentModelChanged);
                _opponentConstructor.AnimatorAligner.IgnoreOpponent = false;
                _opponentConstructor.SetEnabled(true);
            }


            _gui.Close<TrainingProcessScreen>();
        }
    }
}
