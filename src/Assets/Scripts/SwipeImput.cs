/*
 * Detects a swipe by tracking one finger from touch-down to release. When the release is quick
 * enough and far enough, it raises OnSwipe with the start point, end point and elapsed time.
 */
using System;
using UnityEngine;

namespace UiData
{
    public class SwipeInput : MonoBehaviour
    {
        [SerializeField] private float _minSwipeDist = 0;
        [SerializeField] private float _maxSwipeTime = 0;

        /// <summary>
        /// -1 means no finger is tracked. While a finger is tracked, touches from other fingers are
        /// skipped.
        /// </summary>
        private int _swipeFingerId = -1;
        private Vector2 _beganPosition;
        private float _beganTime;

        /// <summary>
        /// Defaults to an empty delegate, so OnSwipe can be invoked without a null check.
        /// </summary>
        public Action<SwipeData> OnSwipe = data => { };

        private void Start()
        {
            _beganPosition = (Vector2)Input.mousePosition;
        }

        private void Update()
        {
            var touchCount = Input.touchCount;

            if (touchCount > 0)
            {
                for (int i = 0; i < touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);

                    if (_swipeFingerId != -1 && _swipeFingerId != touch.fingerId)
                    {
                        continue;
                    }

                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            _swipeFingerId = touch.fingerId;
                            _beganPosition = touch.position;
                            _beganTime = Time.time;
                            break;
                        
                        case TouchPhase.Moved:
                        case TouchPhase.Stationary:
                            break;

                        case TouchPhase.Ended:

                            float timeDiff = Time.time - _beganTime;

                            // A release that is too slow or too short returns from Update without
                            // raising OnSwipe. This skips the remaining touches this frame and
                            // leaves the finger tracked.
                            if (timeDiff > _maxSwipeTime)
                            {
                                return;
                            }

                            // Squared lengths avoid a square root. With a minimum of 50 px, a 30
                            // px drag gives 900 < 2500 and is rejected.
                            if ((touch.position - _beganPosition).sqrMagnitude < _minSwipeDist * _minSwipeDist)
                            {
                                return;
                            }

                            OnSwipe(new SwipeData(_beganPosition, touch.position, timeDiff));

                            _swipeFingerId = -1;
                            break;

                        case TouchPhase.Canceled:

                            _swipeFingerId = -1;

                            break;

                        // Any phase other than the five handled here throws.
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
        }

        /// <summary>
        /// Restarts the reference point from the current mouse position and time, and leaves the
        /// tracked finger unchanged.
        /// </summary>
        public void Reset()
        {
            _beganPosition = (Vector2)Input.mousePosition;
            _beganTime = Time.time;
        }
    }
}
