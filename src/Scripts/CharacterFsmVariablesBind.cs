/*
 * Mirrors fencer state into the character FSM's variables. SafeStart subscribes to damage dealt by
 * this fencer and by the opponent, and forwards own attack and back-jump events to the FSM as
 * events. Each SafeUpdate copies init state, main-player flag, movement direction and whether
 * happy animations are allowed. The two hit flags are only ever set true here.
 */
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class CharacterFsmVariablesBind : InitableMonoBehaviour
    {
        public CharacterFSMHolder Fsm;
        [Dependency] 
        private GameBBMediator _gameBbMediator;
        [Dependency]
        private SportsmanConstructor _sportsmanConstructor;
        [Dependency] 
        private Sportsman _sportsman;
        [Dependency] 
        private PlayerAttack _attack;
        [Dependency]
        private Damager _damager;
        [Dependency] 
        private SportsmanMovement _playerMovement;
        
        private PlayerAttack _opponentAttack;

        protected override void SafeStart()
        {
            base.SafeStart();
            // Damage dealt by this fencer sets TargetWasIntersected, and damage dealt by the
            // opponent sets OnGotDamage on this fencer's FSM; the opponent must already be
            // assigned when SafeStart runs.
            _attack.OnDealDamage += AttackOnOnIntersectTarget;
            _opponentAttack = _sportsman.Opponent.GetComponent<PlayerAttack>();
            _opponentAttack.OnDealDamage += OnDamageReceived;
            _attack.OnActionExecute += () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.OnActionExecute);
            _attack.OnActionRestart += () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.OnActionRestart);
            _attack.OnAbortAction += () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.OnAbortAction);
            _attack.BackJump.OnBackJump += () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.OnBackJump);
        }

        private void OnDamageReceived(BattleAction ba, Collider hitBox)
        {
            Fsm.Fsm.OnGotDamage = true;
        }

        private void OnDestroy()
        {
            // The two named damage handlers are removed here, matching the subscriptions made in
            // SafeStart.
            _attack.OnDealDamage -= AttackOnOnIntersectTarget;
            _opponentAttack.OnDealDamage -= OnDamageReceived;
        }

        private void AttackOnOnIntersectTarget(BattleAction ba, Collider hitBox)
        {
            Fsm.Fsm.TargetWasIntersected = true;
        }

        public override void SafeUpdate()
        {
            base.SafeUpdate();
            
            Fsm.Fsm.InitDone = _sportsmanConstructor.InitDone;
            Fsm.Fsm.IsMainPlayer = _sportsman.IsMainPlayer;
            Fsm.Fsm.MovementDirection = _playerMovement.MovementDirection;
            // Happy animations are allowed only for Campaign, DailyBattle, CampaignRandom and
            // Tournaments levels; when no level id is set, the flag keeps its last value.
            if (_gameBbMediator.CurrentLevelId != null)
                Fsm.Fsm.HappyAnimationActivated =
                    _gameBbMediator.CurrentLevel.Def.EventType == S.CampaignEventType.Campaign ||
                    _gameBbMediator.CurrentLevel.Def.EventType == S.CampaignEventType.DailyBattle ||
                    _gameBbMediator.CurrentLevel.Def.EventType == S.CampaignEventType.CampaignRandom ||

                    _gameBbMediator.CurrentLevel.Def.EventType == S.CampaignEventType.Tournaments;
        }
    }
}
