/*
 * Marks a start point in the arena. It is tagged with the sportsman it belongs to and its arena
 * track, and it exposes its own transform.
 */
using UnityEngine;

namespace Fencing {
    public class ArenaStartPos : MonoBehaviour {
        [SerializeField]
        private ArenaStartPosSportsman _sportsman;

        [SerializeField]
        private S.ArenaTrackId _id;

        public ArenaStartPosSportsman Sportsman => _sportsman;
        public S.ArenaTrackId Id => _id;
        public Transform Transform => transform;
    }
}
