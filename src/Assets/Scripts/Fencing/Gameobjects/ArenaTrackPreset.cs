using UnityEngine;

namespace Fencing
{
    // Which of the arena's tracks the fight uses (the start positions are picked by it).
    public class ArenaTrackPreset : MonoBehaviour
    {
        [SerializeField]
        private S.ArenaTrackId _arenaTrackId;

        public S.ArenaTrackId ArenaTrackId
        {
            get { return _arenaTrackId; }
            set { _arenaTrackId = value; }
        }
    }
}
