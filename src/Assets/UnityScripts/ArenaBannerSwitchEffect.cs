/*
 * Scrolls a texture's offset on one or both axes in equal steps, pauses between steps, and loops
 * forever.
 */
using System.Collections;
using UnityEngine;

namespace Fencing
{
    public class ArenaBannerSwitchEffect : MonoBehaviour
    {
        [SerializeField]
        private string _textureId;

        [SerializeField]
        private GameObject _target;

        [SerializeField]
        private int _steps;

        [SerializeField]
        private float _lerpTime;

        [SerializeField]
        private float _delay;

        [SerializeField]
        private bool _interpolateX;

        [SerializeField]
        private bool _interpolateY;

        private Renderer _renderer;

        private void Awake()
        {
            _renderer = _target.GetComponent<Renderer>();
        }

        private void Start()
        {
            // With no axis chosen the offset would stay at zero, so the coroutine is not started.
            if (!_interpolateX && !_interpolateY)
            {
                Debug.LogError("No axis to interpolate", null);
                return;
            }

            StartCoroutine(InterpolateTo());
        }

        private IEnumerator InterpolateTo()
        {
            while (true)
            {
                // For example, _steps of 4 gives a step size of 0.25, so the steps slide the
                // offset 0→0.25, 0.25→0.5, 0.5→0.75 and 0.75→1, each over _lerpTime seconds.
                float stepSize = 1.0f / _steps;
                var currentStep = 0;

                while (currentStep < _steps)
                {
                    var timer = 0f;
                    // The offset is rebuilt for each step, so an axis that is not being
                    // interpolated stays at 0.
                    var offset = Vector2.zero;
                    var lastValue = stepSize * currentStep;
                    var targetValue = stepSize * (currentStep + 1);

                    while (timer < _lerpTime)
                    {
                        timer += Time.deltaTime;

                        if (_interpolateX)
                        {
                            // Mathf.Lerp clamps t to 1, so when the timer overshoots on the last
                            // frame, the offset lands exactly on targetValue.
                            offset.x = Mathf.Lerp(lastValue, targetValue, timer / _lerpTime);
                        }
                        if (_interpolateY)
                        {
                            offset.y = Mathf.Lerp(lastValue, targetValue, timer / _lerpTime);
                        }

                        _renderer.material.SetTextureOffset(_textureId, offset);

                        yield return null;
                    }

                    currentStep++;
                    // The pause follows every step, including the last one, before the cycle
                    // starts again at 0.
                    yield return new WaitForSeconds(_delay);
                }

                currentStep = 0;
            }
        }
    }
}
