// Plays the coach message screen's appear animation: the preset's clip, else its own.
using UnityEngine;

namespace Fencing
{
    public class UICoachScreenAnimationController : MonoBehaviour
    {
        [SerializeField] private UnityEngine.Animation _animation;
        [SerializeField] private AnimationClip _defaultClip;

        public void Play(AnimationClip clip = null)
        {
            if (_animation == null)
            {
                _animation = GetComponent<UnityEngine.Animation>();
            }
            if (_animation == null)
            {
                return;
            }

            AnimationClip toPlay = clip != null ? clip : _defaultClip;
            if (toPlay != null)
            {
                _animation.clip = toPlay;
            }
            _animation.Play();
        }
    }
}
