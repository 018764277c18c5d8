/*
 * On Awake, wraps the animator's controller in an override controller and swaps in each assigned
 * clip whose name matches a clip the controller already uses. Null entries are logged and skipped,
 * and clips with no matching name are ignored.
 */
using UnityEngine;
using PestelLib.SharedLogicClient;

namespace Fencing
{
    [RequireComponent(typeof(Animator))]
    public class AnimationReplacer : MonoBehaviour
    {
        private Animator _animator;

        [SerializeField] private AnimationClip[] _clips;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            ReplaceAnimationClips();
        }

        public void ReplaceAnimationClips()
        {
            var overrideController = new AnimatorOverrideController();
            overrideController.runtimeAnimatorController = _animator.runtimeAnimatorController;
            for (var i = 0; i < _clips.Length; i++)
            {
                var newClip = _clips[i];
                if (newClip == null)
                {
                    Debug.LogError($"Null clip in ReplaceAnimationClips on {name}");
                    continue;
                }

                // The name lookup returns null for names the controller does not contain, which
                // keeps unknown clips out.
                if (overrideController[newClip.name] != null)
                {
                    overrideController[newClip.name] = newClip;
                }
            }

            _animator.runtimeAnimatorController = overrideController;
        }
    }
}
