/*
 * Serializable pair linking an animation clip to an arena track. It is edited in the Inspector as
 * a field of another component.
 */
using UnityEngine;

namespace Fencing
{
    [System.Serializable]
    public class ArenaTrackDependentAnimation
    {
        public AnimationClip Clip => _clip;
        public S.ArenaTrackId TrackId => _trackId;
        
        [SerializeField]
        private AnimationClip _clip;
        
        [SerializeField]
        private S.ArenaTrackId _trackId;
    }
}
