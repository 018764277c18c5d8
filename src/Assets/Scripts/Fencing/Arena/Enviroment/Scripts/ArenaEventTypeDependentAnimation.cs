/*
 * Serializable pairing of an animation clip with a CampaignEventType, set in the inspector and
 * exposed read-only.
 */
using UnityEngine;

namespace Fencing
{
    [System.Serializable]
    public class ArenaEventTypeDependentAnimation
    {
        [SerializeField]
        private AnimationClip _clip;

        [SerializeField]
        private S.CampaignEventType _eventType;

        public AnimationClip Clip { get { return _clip; } }
        public S.CampaignEventType EventType { get { return _eventType; } }
    }
}
