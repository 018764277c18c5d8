/*
 * Serializable animator state tag and animation id, filled by Unity serialization and read-only in
 * code.
 */
using UnityEngine;

namespace Fencing
{
    [System.Serializable]
    public class AnimationStateInfo
    {
        [SerializeField] private string _tag;
        [SerializeField] private S.AnimationId _animationId;

        public S.AnimationId Id => _animationId;

        public string Tag => _tag;
    }
}
