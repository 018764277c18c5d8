/*
 * Base class for rounds fought live in the arena. It connects each sportsman's PlayerAttack damage
 * event to abstract handlers, and the subclass decides there whether the damage counts as a hit.
 * Scoring in RoundLogicBase then calls back into HitsOnChange. A round ends in one of two ways:
 * one side reaches MaxHits, which awards a point and finishes the round, or the optional
 * RoundTimer runs out. Between rounds, a start screen gates ConfirmRoundPrepared: with a screen,
 * preparation is confirmed only when the screen closes, and without one it is confirmed at once.
 */
using System;
using PestelLib.SharedLogic.Utils;
using PestelLib.UI;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public abstract class RealtimeRound : RoundLogicBase
    {
        /// <summary>
        /// Read from the sportsman objects in the constructor. The hit methods below call
        /// ConfirmHit on these after the base class has scored the hit.
        /// </summary>
        protected PlayerAttack PlayerAttack;
        protected PlayerAttack OpponentAttack;

        [Dependency]
        protected Gui Gui;

        protected RealtimeRound(S.CampaignEventType battleMode) : base(battleMode)
        {
            ContainerHolder.Container.BuildUp(this);
            // Player and Opponent are already injected by the base constructor, which runs first,
            // so their components can be read here.
            PlayerAttack = Player.GetComponent<PlayerAttack>();
            OpponentAttack = Opponent.GetComponent<PlayerAttack>();

            this.PlayerAttack.OnDealDamage += OnPlayerDealsDamage;
            this.OpponentAttack.OnDealDamage += this.OnOpponentDealsDamage;

            // A RoundTime of zero or less means no timer at all. RoundTimer stays null, RemainTime
            // reports float.MaxValue, and only MaxHits can end the round.
            if (RoundTime > 0)
            {
                this.RoundTimer = new RoundTimer(this.RoundTime);
                this.RoundTimer.OnTimerRunnedOut += this.OnTimeRunsOut;
            }
        }

        public override void StopGame()
        {
            base.StopGame();
            if (this.RoundTimer != null)
            {
                this.RoundTimer.StopTimer();
            }
            
        }

        public override bool IsJudgeVOEnabled()
        {
            return true;
        }

        public override void PrepareForBattle()
        {
            base.PrepareForBattle();
            
            this.Player.PrepareForBattle();
            this.Opponent.PrepareForBattle();
        }

        protected override BattleActionDispatcherBase GetActionDispatcher()
        {
            return new BattleActionDispatcherSimple();
        }

        /// <summary>
        /// Round 0 resets both sportsmen at once and shows StartBattleScreen on top if the event
        /// type has one. Later rounds with a screen show StartRoundScreen and put off the reset
        /// until that screen raises OnResetSportsmans. In both cases, when a screen is shown the
        /// round counts as prepared only once it closes.
        /// </summary>
        public override void PrepareForNewRound()
        {
            this.PlayerAttack.IsInvulnerable = false;
            this.OpponentAttack.IsInvulnerable = false;
            if (RoundIdx > 0)
            {
                if (CommonUtils.HasStartBattleScreen(EventData.Type))
                {
                    var screen = this.Gui.Show<StartRoundScreen>(GuiScreenType.UI, false, true);
                    screen.Init(this);
                    screen.OnResetSportsmans += OnResetSportsmans;
                    screen.OnClose += OnRoundPrepareScreenClosed;    
                }
                else
                {
                    this.Player.PrepareForNewRound();
                    this.Opponent.PrepareForNewRound();
                }
            }
            else
            {
                if (CommonUtils.HasStartBattleScreen(EventData.Type))
                {
                    var startBattleScreen = this.Gui.Show<StartBattleScreen>(GuiScreenType.UI, false, true);
                    startBattleScreen.Init(this);
                    startBattleScreen.OnClose += OnRoundPrepareScreenClosed;                    
                }
                this.Player.PrepareForNewRound();
                this.Opponent.PrepareForNewRound();
            }            

            // With no screen, nothing else will call ConfirmRoundPrepared, so it is called here.
            if (!CommonUtils.HasStartBattleScreen(EventData.Type))
            {
                ConfirmRoundPrepared();
            } 
        }

        protected virtual void OnResetSportsmans(StartRoundScreen screen)
        {
            // Unsubscribing first means a screen that raises the event again does not reset the
            // sportsmen twice.
            screen.OnResetSportsmans -= OnResetSportsmans;
            this.Player.PrepareForNewRound();
            this.Opponent.PrepareForNewRound();
        }

        private void OnRoundPrepareScreenClosed(BaseScreenModel screen)
        {
            // Both start screens share this handler through BaseScreenModel, and it detaches
            // itself so that each screen confirms only once.
            screen.OnClose -= OnRoundPrepareScreenClosed;
            ConfirmRoundPrepared();
        }

        protected abstract void OnPlayerDealsDamage(BattleAction battleAction, Collider hitBox);
        protected abstract void OnOpponentDealsDamage(BattleAction battleAction, Collider hitBox);

        public override void AddOpponentHit(BattleAction battleAction)
        {
            // The base call may already finish the round through HitsOnChange; ConfirmHit runs
            // only after that scoring.
            base.AddOpponentHit(battleAction);
            this.OpponentAttack.ConfirmHit();
        }

        public override void AddPlayerHit(BattleAction battleAction)
        {
            base.AddPlayerHit(battleAction);
            this.PlayerAttack.ConfirmHit();
        }

        protected override void OnTimeRunsOut()
        {
            base.OnTimeRunsOut();
            // If MaxHits was reached at the same moment, the HitsOnChange path owns the ending and
            // this returns. Otherwise the result is logged from the current points with no
            // actions, and the timed-out round awards no point.
            if (IsMaxHits)
            {
                return;
            }

            IsEndedByTimeout = true;
            Log.AddData(null, null, GetResultCode(), RoundIdx);
            this.FinishRound();
        }

        protected override void FinishRound()
        {
            // These flags stay set until PrepareForNewRound or Dispose clears them.
            this.PlayerAttack.IsInvulnerable = true;
            this.OpponentAttack.IsInvulnerable = true;
            base.FinishRound();
        }

        protected override void HitsOnChange()
        {
            // Example: with MaxHits 5, the player reaching 5 hits against 3 makes IsMaxHits true,
            // so UpdatePoints gives the player one point and the round finishes. With MaxHits 0
            // this branch never runs.
            if (IsMaxHits)
            {
                this.UpdatePoints();
                this.FinishRound();
            }
        }

        /// <summary>
        /// Detaches the damage handlers and drops the timer, so a disposed round no longer reacts
        /// to attacks or to time running out.
        /// </summary>
        public override void Dispose()
        {
            this.PlayerAttack.IsInvulnerable = false;
            this.OpponentAttack.IsInvulnerable = false;
            this.Player.OnHitsChanged -= this.HitsOnChange;
            this.PlayerAttack.OnDealDamage -= this.OnPlayerDealsDamage;

            this.Opponent.OnHitsChanged -= this.HitsOnChange;
            this.OpponentAttack.OnDealDamage -= this.OnOpponentDealsDamage;

            if (this.RoundTimer != null)
            {
                this.RoundTimer.OnTimerRunnedOut -= this.OnTimeRunsOut;
                this.RoundTimer = null;
            }
        }
    }
}
