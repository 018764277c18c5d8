/*
 * Plays a named Animation clip as soon as the object is enabled, then replays it in a loop.
 * Between plays it waits _delay seconds plus the clip state's time, read when the wait begins.
 * Rewind resets the clip to its first frame and samples it, so that pose shows at once.
 */
using System.Collections;
using UnityEngine;
using UnityDI;

namespace UiData
{
    public class UIAnimationDelay : MonoBehaviour
    {
        public Animation Clip;
        [SerializeField] private string _animationName = "CupGlowEvent";
        private float _delay = 4;
        /// <summary>
        /// This is never set back to true, so after a re-enable the first play waits a full delay.
        /// </summary>
        private bool initialPlay = true;

        private IEnumerator Animate()
        {
            while (true)
            {
                if (initialPlay)
                {
                    initialPlay = false;
                }
                else
                {
                    yield return new WaitForSeconds(_delay + Clip[_animationName].time);
                }
                Rewind();
                Clip.Play();
            }
        }
        void OnEnable()
        {
            Rewind();
            StartCoroutine(Animate());
        }

        void OnDestroy()
        {
            Rewind();
        }

        void Rewind()
        {
            Clip.Rewind();
            Clip[_animationName].time = 0;
            Clip.Sample();
        }
    }
}
