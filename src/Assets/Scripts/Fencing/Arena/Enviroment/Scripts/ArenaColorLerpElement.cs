/*
 * Cycles a shader colour on a set of renderers without end, fading back and forth through the
 * colour list.
 */
using System.Collections;
using UnityEngine;

namespace Fencing
{
    public class ArenaColorLerpElement : MonoBehaviour
    {
        [SerializeField]
        private Renderer[] _elements;

        [SerializeField]
        private string _colorShaderId;

        [SerializeField]
        private Color[] _colors;

        [SerializeField]
        private float _timeToLerp;

        private void Start()
        {
            // Lerping needs at least two colours; with fewer, the coroutine would index past the
            // end of the array.
            if (_colors.Length < 2)
            {
                Debug.LogError("Need at least to colors to lerp", null);
                return;
            }

            StartCoroutine(LerpColors());
        }

        /// <summary>
        /// Ping-pongs through the list, each segment taking _timeToLerp seconds. With three colours
        /// the segments run 0→1, 1→2, 2→1, 1→0 and then repeat.
        /// </summary>
        private IEnumerator LerpColors()
        {
            var idx = 0;
            var isGoingUp = true;

            while (true)
            {
                var timer = 0f;
                while (timer < _timeToLerp)
                {
                    var nextColorIdx = isGoingUp ? idx + 1 : idx - 1;
                    var color = Color.Lerp(_colors[idx], _colors[nextColorIdx], timer / _timeToLerp);

                    for (var i = 0; i < _elements.Length; i++)
                    {
                        // Renderer.material gives each renderer its own material instance, so the
                        // shared asset itself is left unchanged.
                        _elements[i].material.SetColor(_colorShaderId, color);
                    }

                    timer += Time.deltaTime;
                    yield return null;
                }

                if (isGoingUp)
                {
                    idx++;
                }
                else
                {
                    idx--;
                }

                // The direction flips at either end of the list, which keeps nextColorIdx inside
                // the array.
                if (idx >= _colors.Length - 1)
                {
                    isGoingUp = false;
                }
                else if (idx <= 0)
                {
                    isGoingUp = true;
                }
            }
        }
    }
}
