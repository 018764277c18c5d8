/*
 * Finds fencer start points among its child ArenaStartPos components, filtered by the arena track
 * id from the injected ArenaTrackPreset. Children are collected in Awake and dependencies are
 * injected in Start, so lookups work only after Start has run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;

namespace Fencing {
    public class ArenaStartPosController : MonoBehaviour {
        ArenaStartPos[] _startPoses;

        [Dependency]
        private GameBBMediator _gameMediator;

        [Dependency]
        private ArenaTrackPreset _arenaTrackPreset;
        
        private void Awake() {
            // Collected once. GetComponentsInChildren skips inactive children by default, so only
            // start points active at Awake are included.
            _startPoses = GetComponentsInChildren<ArenaStartPos>();
        }

        private void Start() {
            ContainerHolder.Container.BuildUp(this);
        }

        public Transform GetPlayerStartPos() {
            return GetSportsmanStartPos(ArenaStartPosSportsman.Player);
        }

        public Transform GetOpponentStartPos() {
            return GetSportsmanStartPos(ArenaStartPosSportsman.Opponent);
        }

        public Dictionary<ArenaStartPosSportsman, ArenaStartPos> GetActiveStartPoses() {
            var track = _arenaTrackPreset.ArenaTrackId;

            // First throws InvalidOperationException if no child matches the track and side. If
            // several match, the first in hierarchy order wins.
            return new Dictionary<ArenaStartPosSportsman, ArenaStartPos> {
                {ArenaStartPosSportsman.Player, _startPoses.First(sp => sp.Id == track && sp.Sportsman == ArenaStartPosSportsman.Player)},
                {ArenaStartPosSportsman.Opponent, _startPoses.First(sp => sp.Id == track && sp.Sportsman == ArenaStartPosSportsman.Opponent)}
            };
        }

        /// <summary>
        /// Does the same track-and-side lookup for a single sportsman and returns only its
        /// transform.
        /// </summary>
        private Transform GetSportsmanStartPos(ArenaStartPosSportsman sportsman) {
            var track = _arenaTrackPreset.ArenaTrackId;

            var startPoint = _startPoses.First(sp => sp.Id == track && sp.Sportsman == sportsman);
            return startPoint.Transform;
        }
    }
}
