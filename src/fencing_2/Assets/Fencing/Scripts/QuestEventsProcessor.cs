/*
 * Tracks whether the player has used a Defend-slot battle action since the last return from
 * battle, by listening to the player's actions and the mediator's return event; the flag is read
 * through DefendActionUsed.
 */
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entities;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using UnityDI;
using UnityEngine;
namespace Fencing
{
    public class QuestEventsProcessor : MonoBehaviour
    {
        /// <summary>
        /// Resolved by the name "Player", so it refers to that registered PlayerAttack.
        /// </summary>
        [Dependency("Player")]
        private PlayerAttack _playerAttack;
        [Dependency]
        private GameBBMediator _gameBbMediator;

        private bool _defendActionUsed = false;

        public bool DefendActionUsed => _defendActionUsed;

        private void Start()
        {
            // Injection must come before the subscriptions; OnDestroy removes both.
            ContainerHolder.Container.BuildUp(this);

            _playerAttack.OnActionRun += PlayerAttackOnOnActionRun;
            _gameBbMediator.OnReturnFromBattle += GameBbMediatorOnOnReturnFromBattle;
        }

        private void OnDestroy()
        {
            _playerAttack.OnActionRun -= PlayerAttackOnOnActionRun;
            _gameBbMediator.OnReturnFromBattle -= GameBbMediatorOnOnReturnFromBattle;
        }

        private void PlayerAttackOnOnActionRun(BattleAction battleAction)
        {
            if (battleAction.Def.Slot == S.BattleActionSlot.Defend)
            {
                _defendActionUsed = true;
            }
        }

        private void GameBbMediatorOnOnReturnFromBattle()
        {
            // Reset so the next battle starts with no defence recorded.
            _defendActionUsed = false;
        }
    }
}
