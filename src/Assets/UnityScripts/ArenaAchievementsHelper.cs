/*
 * Counts the player's approved hits that land while the opponent's attack is still live, and
 * reports the total at battle end. Opponent action events open and close that window, player hits
 * inside it raise the counter, and the battle-end event sends CommandRegisterSuperFastAttack and
 * clears the count.
 */
using Fencing;
using PestelLib.Localization;
using PestelLib.SharedLogicClient;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class ArenaAchievementsHelper : MonoBehaviour
    {
        [Dependency("Player")]
        private PlayerAttack _playerAttack;

        [Dependency("Opponent")]
        private PlayerAttack _opponentAttack;

        [Dependency]
        private CommandProcessor _commandProcessor;

        [Dependency]
        private GameBBMediator _gameBbMediator;

        private bool _isOppponentAttackActive;

        private int _superFastAttackCounter = 0;

        private void Start()
        {
            // Injection has to come before the subscriptions below, because they go straight
            // through the injected fields.
            ContainerHolder.Container.BuildUp(this);

            _opponentAttack.OnActionRun += OnOpponentActionStart;
            _opponentAttack.OnDamagerDisabled += OnOpponentDamagerDisabled;
            _opponentAttack.OnActionEnd += OnOpponentActionEnd;

            _playerAttack.OnHitApproved += OnPlayerHitApproved;

            _gameBbMediator.OnBattleEnd += OnBattleEnd;
        }

        private void OnDestroy()
        {
            _opponentAttack.OnActionRun -= OnOpponentActionStart;
            _opponentAttack.OnActionEnd -= OnOpponentActionEnd;

            _playerAttack.OnHitApproved -= OnPlayerHitApproved;

            _gameBbMediator.OnBattleEnd -= OnBattleEnd;
        }

        private void OnOpponentActionStart(BattleAction action)
        {
            // Only actions in the Attack subset open the window; any other action leaves the flag
            // as it was.
            if (action.Def.Subset == BattleActionSubset.Attack)
            {
                _isOppponentAttackActive = true;
            }
        }

        private void OnOpponentDamagerDisabled()
        {
            // Either a disabled damager or the end of the action closes the window, whichever
            // happens first.
            _isOppponentAttackActive = false;
        }
        private void OnOpponentActionEnd()
        {
            _isOppponentAttackActive = false;
        }

        /// <summary>
        /// Hits in tutorial rounds are never counted.
        /// </summary>
        private void OnPlayerHitApproved()
        {
            if (_isOppponentAttackActive && !_gameBbMediator.RoundLogic.IsTutorial())
            {
                _superFastAttackCounter++;
            }
        }

        private void OnBattleEnd()
        {
            // A battle with no qualifying hits sends no command, and the counter is already zero,
            // so it needs no reset.
            if (_superFastAttackCounter <= 0)
            {
                return;
            }

            _commandProcessor.ExecuteCommand(new CommandRegisterSuperFastAttack
            {
                Counter = _superFastAttackCounter,
            });
            _superFastAttackCounter = 0;
        }
    }
}
