/*
 * Rewinds and plays every assigned legacy Animation each time the object is enabled, and rewinds
 * them on disable, so each showing plays from the start.
 */
using UnityEngine;

namespace Fencing
{
    public class LoadingScreenAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animation[] _animations;

        private void OnEnable()
        {
            foreach (var anim in _animations)
            {
                anim.Rewind();
                anim.Play();
            }
        }

        private void OnDisable()
        {
            foreach (var anim in _animations)
            {
                anim.Rewind();
            }
        }
    }
}
