/*
 * Relays battle-flow and score events to every ArenaDynamicObject assigned in the inspector.
 * SafeStart subscribes to the mediator's battle and round events and to each sportsman's hit-count
 * change. Each handler loops over the array and calls the matching hook, and OnDestroy removes
 * every subscription.
 */
using PestelLib.Log;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class ArenaEffectsController : InitableMonoBehaviour
    {
        /// <summary>
        /// Objects are called in array order; with an empty array, every event does nothing.
        /// </summary>
        [SerializeField]
        private ArenaDynamicObject[] _arenaDynamicObjects;

        [Dependency]
        private GameBBMediator _gameMediator;

        [Dependency("Player")]
        private Player _player;

        [Dependency("Opponent")]
        private AISportsman _opponent;

        /// <summary>
        /// This subscribes directly on the dependency fields, so they must already be filled when
        /// SafeStart runs.
        /// </summary>
        protected override void SafeStart()
        {
            _gameMediator.OnBattlePrepare += BattlePrepare;
            _gameMediator.OnRoundPrepare += RoundPrepare;
            _gameMediator.OnRoundStarted += RoundStart;
            _gameMediator.OnRoundFinish += OnRoundFinish;
            _gameMediator.OnBattleEnd += BattleEnd;

            // OnHitsChanged carries no value, so the handlers read the current Hits and pass that
            // on.
            _player.OnHitsChanged += OnPlayerHit;
            _opponent.OnHitsChanged += OnOpponentHit;
        }

        private void BattlePrepare()
        {
            for (var i = 0; i < _arenaDynamicObjects.Length; i++)
            {
                _arenaDynamicObjects[i].OnBattlePrepare();
            }
        }

        private void RoundPrepare()
        {
            for (var i = 0; i < _arenaDynamicObjects.Length; i++)
            {
                _arenaDynamicObjects[i].OnRoundPrepare();
            }
        }

        /// <summary>
        /// Round prepare and round start are separate hooks: ArenaHitMonitor resets on prepare,
        /// while ArenaHitIndicators resets on start.
        /// </summary>
        private void RoundStart()
        {
            for (var i = 0; i < _arenaDynamicObjects.Length; i++)
            {
                _arenaDynamicObjects[i].OnRoundStarted();
            }
        }

        private void OnPlayerHit()
        {
            for (var i = 0; i < _arenaDynamicObjects.Length; i++)
            {
                _arenaDynamicObjects[i].OnPlayerHit(_player.Hits);
            }
        }

        private void OnOpponentHit()
        {
            for (var i = 0; i < _arenaDynamicObjects.Length; i++)
            {
                _arenaDynamicObjects[i].OnOpponentHit(_opponent.Hits);
            }
        }

        /// <summary>
        /// Both ArenaHitIndicators and ArenaHitMonitor put their lights back to the default state
        /// on this call.
        /// </summary>
        private void BattleEnd()
        {
            for (var i = 0; i < _arenaDynamicObjects.Length; i++)
            {
                _arenaDynamicObjects[i].OnBattleEnd();
            }
        }

        private void OnRoundFinish()
        {
            for (var i = 0; i < _arenaDynamicObjects.Length; i++)
            {
                _arenaDynamicObjects[i].OnRoundFinish();
            }
        }

        private void OnDestroy()
        {
            // Each source is null-checked, so teardown still works if a field was never filled.
            if (_player != null)
            {
                _player.OnHitsChanged -= OnPlayerHit;
            }

            if (_opponent != null)
            {
                _opponent.OnHitsChanged -= OnOpponentHit;
            }

            if (_gameMediator != null)
            {
                _gameMediator.OnBattlePrepare -= BattlePrepare;
                _gameMediator.OnRoundStarted -= RoundStart;
                _gameMediator.OnRoundPrepare -= RoundPrepare;
                _gameMediator.OnRoundFinish -= OnRoundFinish;
                _gameMediator.OnBattleEnd -= BattleEnd;
            }
        }
    }
}
