/*
 * Serializable pairing of an animation clip with a level id, set in the inspector and exposed
 * read-only.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Fencing
{
    [System.Serializable]
    public class ArenaCustomLevelAnimation
    {
        [SerializeField]
        [UsedImplicitly]
        private AnimationClip _clip;

        [SerializeField]
        [UsedImplicitly]
        private string _levelId;

        public AnimationClip Clip { get { return _clip; } }
        public string LevelId { get { return _levelId; } }
    }
}
