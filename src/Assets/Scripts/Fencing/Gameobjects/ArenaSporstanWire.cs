/*
 * Draws two wires with LineRenderers, running from fixed arena anchors to the player's and the
 * opponent's wire slots, and refreshes both endpoints every frame. A wire is shown only while its
 * sportsman is visible and the battle has not ended. GameBBMediator's result and restart events
 * set and clear that ended flag.
 */
using UnityDI;
using UnityEngine;

namespace Fencing {
    
    public class ArenaSporstanWire : MonoBehaviour {
        
        [Dependency("Player")]
        private SportsmanConstructor _playerConstructor;

        [Dependency("Opponent")]
        private SportsmanConstructor _opponentConstructor;
        
        [Dependency]
        private GameBBMediator _gameBbMediator;

        [SerializeField]
        private LineRenderer _leftWire;
        
        [SerializeField]
        private LineRenderer _rightWire;

        private bool _battleComplete;

        private void Start() {
            
            ContainerHolder.Container.BuildUp(this);
            
            // Start enables both wires, but Update recomputes their visibility from the first
            // frame on.
            _leftWire.enabled = true;
            _rightWire.enabled = true;
            _gameBbMediator.OnBattleResult += OnBattleEnd;
            _gameBbMediator.RestartBattle += OnBattleRestart;
        }

        private void OnDestroy() {
            if (_gameBbMediator != null) {
                _gameBbMediator.OnBattleResult -= OnBattleEnd;
                _gameBbMediator.RestartBattle -= OnBattleRestart;
            }
        }

        private void Update() {
            Transform wireSlot = _playerConstructor.WireSlot;
            // Point 0 is the wire's own transform and point 1 is the sportsman's slot. If the slot
            // is missing, the wire keeps its previous endpoints.
            if (wireSlot != null) {
                _leftWire.SetPosition(0, _leftWire.transform.position);
                _leftWire.SetPosition(1, wireSlot.position);
            }

            wireSlot = _opponentConstructor.WireSlot;
            if (wireSlot != null) {
                _rightWire.SetPosition(0, _rightWire.transform.position);
                _rightWire.SetPosition(1, wireSlot.position);
            }

            // Visibility is recomputed every frame, so it follows changes in IsVisible without
            // extra events. After the battle ends, both wires stay hidden until a restart.
            _leftWire.enabled = !_battleComplete && _playerConstructor.IsVisible();
            _rightWire.enabled = !_battleComplete && _opponentConstructor.IsVisible();
        }

        private void OnBattleRestart() {
            _battleComplete = false;
        }

        private void OnBattleEnd() {
            _battleComplete = true;
        }
    }
}
