/*
 * Tutorial step that lets both fighters spar automatically for a set time while the player's
 * actions and movement stay restricted. Activate places a move anchor midway between the two
 * sportsmen, wraps each body in an ArenaBackgroundFightCharacter aimed at the anchor, and
 * subscribes to UpdateProvider. Each frame both characters are updated, and a new exchange starts
 * whenever both are idle or five seconds have passed. Once waitTime has run out, every frame adds
 * a repeat toward the single repeat passed to the base constructor. Dispose unsubscribes and
 * disposes both characters.
 */
using UnityDI;

using JetBrains.Annotations;

using UnityEngine;

using PestelLib.Utils;

using S;

namespace Fencing
{
    public class TutorialRoundStepWaitFight : TutorialRoundStepBase
    {
        [Dependency, UsedImplicitly]
        private UpdateProvider _updateProvider;
        
        [Dependency("Opponent"), UsedImplicitly]
        private AISportsman _aiSportsman;
        
        [Dependency("Player"), UsedImplicitly]
        private Player _playerSportsman;
        
        private float _waitTime;
        private float _waitTimeLeft;
        /// <summary>
        /// This starts at 0, so the first update begins an exchange straight away.
        /// </summary>
        private float _nextAutoAttackTimeLeft;

        private Transform _moveAnchor;
        private Vector3 _defaultMoveAnchorPosition;

        private ArenaBackgroundFightCharacter _character1;
        private ArenaBackgroundFightCharacter _character2;

        public TutorialRoundStepWaitFight(TutorialRoundBase owner, float waitTime, S.BattleActionSlot[] allowedSlots = null, bool isMovementRestricted = true) : base(owner, 1, allowedSlots, isMovementRestricted)
        {
            ContainerHolder.Container.BuildUp(this);
            _waitTime = waitTime;
        }

        public override void Dispose()
        {
            base.Dispose();

            _waitTime = _waitTimeLeft = 0;

            if (_updateProvider != null)
            {
                _updateProvider.OnUpdate -= OnUpdate;
            }

            if (_character1 != null)
            {
                _character1.Dispose();
            }
            
            if (_character2 != null)
            {
                _character2.Dispose();
            }
        }

        public override void Activate()
        {
            base.Activate();
            
            _waitTimeLeft = _waitTime;

            _moveAnchor = new GameObject("Tutorial Fight Move Target").transform;
            _moveAnchor.position = (_aiSportsman.transform.position + _playerSportsman.transform.position) / 2f;

            _character1 = new ArenaBackgroundFightCharacter(_playerSportsman.BodyConstructor, _moveAnchor, true);
            _character2 = new ArenaBackgroundFightCharacter(_aiSportsman.BodyConstructor, _moveAnchor, false);
            
            // Stored as the centre around which UpdateAutoAttack moves the anchor.
            _defaultMoveAnchorPosition = _moveAnchor.localPosition;

            _updateProvider.OnUpdate += OnUpdate;
        }

        private void OnUpdate()
        {
            // These countdowns use scaled time, so they stop while game time is frozen.
            _waitTimeLeft -= Time.deltaTime;
            _nextAutoAttackTimeLeft -= Time.deltaTime;

            _character1.Update();
            _character2.Update();
            
            if (_character1.State == ArenaBackgroundCharacterState.Idle &&
                _character2.State == ArenaBackgroundCharacterState.Idle)
            {
                // Two idle characters cut the wait short, so the sparring never stalls for the
                // full five seconds.
                _nextAutoAttackTimeLeft = 0;
            }

            if (_nextAutoAttackTimeLeft <= 0f)
            {
                UpdateAutoAttack();
            }
            
            if (_waitTimeLeft <= 0)
            {
                CurrentRepeats++;
            }
        }
        
        private void UpdateAutoAttack()
        {
            Vector3 pos = _moveAnchor.transform.localPosition;
            // Random.Range on floats includes both ends; for example, a default x of 2 gives a new
            // x between 1 and 3.
            pos.x = Random.Range(_defaultMoveAnchorPosition.x - 1.0f, _defaultMoveAnchorPosition.x + 1.0f);
            _moveAnchor.transform.localPosition = pos;
            ChooseAttacker();

            _nextAutoAttackTimeLeft = 5.0f;
        }

        protected override void ProcessInitialInputRestrictions()
        {
            RestrictActions();
            RestrictMovement();
        }

        private void ChooseAttacker()
        {
            // Even odds: at 0.5 or above the player's character attacks and the opponent defends,
            // otherwise the roles are reversed.
            if (Random.Range(0.0f, 1.0f) >= 0.5f)
            {
                _character1.Attack();
                _character2.Defend();
            }
            else
            {
                _character2.Attack();
                _character1.Defend();
            }
        }
    }
}
