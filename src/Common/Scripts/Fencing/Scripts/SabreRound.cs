/*
 * Sabre version of a realtime round, in which only one sportsman at a time is the attacker. Damage
 * counts only when the current attacker deals it. The attacking role passes to the other side
 * after a counted hit, after the attacker misses or is blocked, or when a five-second timer runs
 * out. Every role change goes through SetAttacker, which sets both PlayerAttack sabre states,
 * updates the change-over indicators, restarts the timer and raises OnAttackerChanged. The first
 * attacker of each round is chosen by the parity of a counter that is seeded at random and bumped
 * on each hit result the attacker reports.
 */
using System;
using DarkTonic.MasterAudio;
using PestelLib.UI;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;

namespace Fencing
{
    public class SabreRound : RealtimeRound
    {
        public event Action<Sportsman> OnAttackerChanged = (Sportsman s) => { };
        private Sportsman _attacker;
        private ChangeOverIndicator _playerStateIcon;
        private ChangeOverIndicator _opponentStateIcon;

        private Coroutine _activeChangeRoutine;

        private Timer _changeAttackerTimer;
        private Timer _changeAttackerSlowMo;

        [Dependency]
        private Gui _gui;

        [Dependency]
        private UpdateProvider _updateProvider;

        /// <summary>
        /// Seconds the attacker holds the role before ChangeAttackerByTime hands it over.
        /// UpdateAttackerSeconds warns when the timer reports second 3.
        /// </summary>
        private const float TimeToChangeAttacker = 5;

        private BattleEffectsController _battleEffectsController;

        public SabreRound(S.CampaignEventType battleMode) : base(battleMode)
        {
            ContainerHolder.Container.BuildUp(this);
            MovesInteractionRules = new MovesInteractionRulesSaber();
            _playerStateIcon = this.Player.GetComponent<SportsmanVFXController>().ChangeOverIndicator;
            _opponentStateIcon = this.Opponent.GetComponent<SportsmanVFXController>().ChangeOverIndicator;

            PlayerAttack.OnHitResult += OnPlayerHitResult;
            OpponentAttack.OnHitResult += OnOpponentHitResult;

            _changeAttackerTimer = new Timer(ContainerHolder.Container.Resolve<UpdateProvider>(), TimeToChangeAttacker);
            _changeAttackerTimer.SetCallbacks(ChangeAttackerByTime, UpdateAttackerTime, UpdateAttackerSeconds);

            // A one-second timer on unscaled time, restarted on each change-over; its callbacks
            // here are empty.
            _changeAttackerSlowMo = new Timer(ContainerHolder.Container.Resolve<UpdateProvider>(), 1);
            _changeAttackerSlowMo.SetCallbacks(OnSlowMoDone, OnSlowMoUpdate, null);
            _changeAttackerSlowMo.SetUnscaledTime(true);
            _battleEffectsController = ContainerHolder.Container.Resolve<BattleEffectsController>();
            // Random.Range with int bounds returns 0 to 99, so the parity that picks the first
            // attacker starts as a random choice.
            _nextAttacker = UnityEngine.Random.Range(0, 100);
        }

        public Sportsman Attacker
        {
            get { return _attacker; }
        }

        public override void StartRound()
        {
            base.StartRound();
            _playerStateIcon.SetEnabled(true);
            _opponentStateIcon.SetEnabled(true);
            _changeAttackerSlowMo.ResetTime();
            _changeAttackerTimer.ResetTime();
            // InitAttacker sets the roles instantly, without the sound, slow-mo and change-over
            // effect that ChangeAttacker adds.
            InitAttacker();
        }

        public override void StopRound()
        {
            base.StopRound();
            _playerStateIcon.SetEnabled(false);
            _opponentStateIcon.SetEnabled(false);
            // Removes any hand-over still waiting for the attacker's action to end, so it cannot
            // fire after the round has stopped.
            ClearDelayChangeAttacker();
            _changeAttackerSlowMo.Stop();
            MasterAudio.MuteGroup("TimerLoop");
        }

        protected override void OnPlayerDealsDamage(BattleAction battleAction, Collider hitBox)
        {
            // Damage dealt by the defender is ignored completely: no hit is scored and the role
            // does not change.
            if (_attacker != Player)
            {
                return;
            }

            // The hit is scored first, so even a hit that finishes the round still hands the role
            // over afterwards.
            AddPlayerHit(battleAction);
            ChangeAttacker();
        }

        protected override void OnOpponentDealsDamage(BattleAction battleAction, Collider hitBox)
        {
            if (_attacker != Opponent)
            {
                return;
            }

            AddOpponentHit(battleAction);
            ChangeAttacker();
        }

        private void OnPlayerHitResult(HitResult hitResult)
        {
            if (_attacker != Player)
            {
                return;
            }

            // A miss, a fake miss or a block passes the role to the other side; any other result
            // keeps it.
            switch (hitResult)
            {
                case HitResult.FAKE_MISS:
                case HitResult.MISS:
                    ChangeAttacker();
                    break;
                case HitResult.BLOCKED:
                    ChangeAttacker();
                    break;
            }
            // Runs even when the role has just changed. Each bump flips the parity that
            // InitAttacker reads at the next StartRound.
            _nextAttacker++;

        }

        private void OnOpponentHitResult(HitResult hitResult)
        {
            if (_attacker != Opponent)
            {
                return;
            }

            switch (hitResult)
            {
                case HitResult.FAKE_MISS:
                case HitResult.MISS:
                    ChangeAttacker();
                    break;
                case HitResult.BLOCKED:
                    ChangeAttacker();
                    break;
            }
            _nextAttacker++;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (PlayerAttack != null)
            {
                // Returns the sabre state to NULL, so these components leave attack or defence
                // mode once the round is released.
                PlayerAttack.CurSabreState = PlayerAttack.SabreState.NULL;
                PlayerAttack.OnHitResult -= OnPlayerHitResult;
            }

            if (OpponentAttack != null)
            {
                OpponentAttack.CurSabreState = PlayerAttack.SabreState.NULL;
                OpponentAttack.OnHitResult -= OnOpponentHitResult;
            }

            if (_playerStateIcon != null)
            {
                _playerStateIcon.SetEnabled(false);
            }

            if (_opponentStateIcon != null)
            {
                _opponentStateIcon.SetEnabled(false);
            }

            _changeAttackerTimer.Dispose();
            _changeAttackerTimer = null;

            _changeAttackerSlowMo.Dispose();
            _changeAttackerSlowMo = null;
        }

        private int _nextAttacker;

        /// <summary>
        /// An even counter gives the attack to the player and an odd one to the opponent. Example:
        /// a seed of 42 plus three attacker hit results makes 45, so the opponent attacks first in
        /// the next round.
        /// </summary>
        private void InitAttacker()
        {
            if (_nextAttacker % 2 == 0)
            {
                SetAttacker(Player, Opponent, _playerStateIcon, _opponentStateIcon, true);
            }
            else
            {
                SetAttacker(Opponent, Player, _opponentStateIcon, _playerStateIcon, true);
            }
        }

        private void ChangeAttackerByTime()
        {
            // If the attacker is in the middle of an action, the hand-over waits.
            // ChangeAttackerAfterAction then checks every frame and swaps the roles once
            // CurrentAction becomes null, unsubscribing itself as it does.
            if (GetAttackerAttack().CurrentAction != null)
            {
                _updateProvider.OnUpdate += ChangeAttackerAfterAction;
            }
            else
            {
                ChangeAttacker();
            }
        }

        private void ChangeAttackerAfterAction()
        {
            if (GetAttackerAttack().CurrentAction == null)
            {
                _updateProvider.OnUpdate -= ChangeAttackerAfterAction;
                ChangeAttacker();
            }
        }

        /// <summary>
        /// Swaps the roles, clears any HUD warning, mutes the countdown loop, plays the change-over
        /// sound, and starts the slow-mo timer and the change-over effect.
        /// </summary>
        private void ChangeAttacker()
        {
            if (_attacker == Player)
            {
                SetAttacker(Opponent, Player, _opponentStateIcon, _playerStateIcon);
            }
            else
            {
                SetAttacker(Player, Opponent, _playerStateIcon, _opponentStateIcon);
            }

            HUDScreen hudScreen = _gui.Get<HUDScreen>();
            if (hudScreen != null)
            {
                hudScreen.ClearWarningText();
            }
            MasterAudio.MuteGroup("TimerLoop");
            MasterAudio.PlaySound("UI_StartGame");
            _changeAttackerSlowMo.ResetTime();
            _changeAttackerSlowMo.Run();
            ResetAndRunChangeAttackerTimer();
            _battleEffectsController.ShowChangeOverEffect();
        }

        private PlayerAttack GetAttackerAttack()
        {
            if (_attacker == Player)
            {
                return PlayerAttack;
            }
            else if (_attacker == Opponent)
            {
                return OpponentAttack;
            }
            else
            {
                // Reached when no attacker has been set yet.
                return null;
            }
        }

        private void OnSlowMoUpdate(float time, float normalizedTime)
        {
        }

        private void OnSlowMoDone()
        {
        }

        /// <summary>
        /// instant is passed to both indicators; InitAttacker passes true, and ChangeAttacker
        /// leaves it false.
        /// </summary>
        private void SetAttacker(Sportsman attacker, Sportsman defender, ChangeOverIndicator attackerIndicator, ChangeOverIndicator defenderIndicator, bool instant = false)
        {
            MasterAudio.MuteGroup("TimerLoop");
            _attacker = attacker;
            attackerIndicator.SetAttack(instant);
            attacker.GetComponent<PlayerAttack>().CurSabreState = PlayerAttack.SabreState.ATTACKING;
            defenderIndicator.SetDefend(instant);
            defender.GetComponent<PlayerAttack>().CurSabreState = PlayerAttack.SabreState.DEFENDING;
            // Restarting here gives every new attacker, including the first one in a round, the
            // full five seconds.
            ResetAndRunChangeAttackerTimer();
            OnAttackerChanged(attacker);
        }

        private void UpdateAttackerTime(float time, float normalizedTime)
        {
        }

        private void UpdateAttackerSeconds(int second)
        {
            // Shows the hurry text when the player is attacking and the hold-on text otherwise,
            // then starts the timer loop sound. The next role change or StopRound mutes it again.
            if (second == 3)
            {
                if (_attacker == Player)
                {
                    _gui.Get<HUDScreen>().SetWarningText("changeover_hurry");
                }
                else
                {
                    _gui.Get<HUDScreen>().SetWarningText("changeover_hold_on");
                }
                MasterAudio.UnmuteGroup("TimerLoop");
                MasterAudio.PlaySound("TimerLoop");
            }
        }

        /// <summary>
        /// Leaves the change timer stopped at its start, which ResetAndRunChangeAttackerTimer needs
        /// before it runs the timer again.
        /// </summary>
        private void ClearDelayChangeAttacker()
        {
            _updateProvider.OnUpdate -= ChangeAttackerAfterAction;
            _changeAttackerTimer.Stop();
            _changeAttackerTimer.ResetTime();
        }

        private void ResetAndRunChangeAttackerTimer()
        {
            ClearDelayChangeAttacker();
            _changeAttackerTimer.Run();
        }
    }
}
