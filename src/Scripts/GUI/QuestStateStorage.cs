/*
 * Copies the PvP quest states from shared logic each time the mediator raises ToBattle, and
 * exposes them through QuestState. QuestState stays null until the first such event.
 */
using System.Collections.Generic;
using PestelLib.SharedLogic;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class QuestStateStorage : MonoBehaviour
    {
        [Dependency] private GameBBMediator _gameBbMediator;
        [Dependency] private SharedLogicCore _sharedLogicCore;
        
        public List<QuestState> QuestState { get; private set; }
        
        private void Start()
        {
            // Injection runs before subscribing, because _gameBbMediator is null until BuildUp.
            ContainerHolder.Container.BuildUp(this);
            _gameBbMediator.ToBattle += GameBbMediatorOnToBattle;
        }
        
        private void OnDestroy()
        {
            _gameBbMediator.ToBattle -= GameBbMediatorOnToBattle;
        }
        
        private void GameBbMediatorOnToBattle()
        {
            QuestState = _sharedLogicCore.Context.Queries.PvpQuestStates;
        }
    }
}
