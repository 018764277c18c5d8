/*
 * Scales its object horizontally once, at start, by the screen aspect ratio times a factor. The
 * factor is 0.73 on a 4:3 screen and 0.8 otherwise, and objects marked as event slots keep unit
 * scale.
 */
using UnityEngine;

namespace Fencing
{
    public class SlotsScaler : MonoBehaviour
    {
        [SerializeField] private bool _isEvent = false;

        private float _width;
        private float _height;

        private void Start()
        {
            SetScale();
        }

        private void SetScale()
        {
            _width = Screen.width;
            _height = Screen.height;
            if (Approximately(_width / _height, 1.3333334f))
            {
                SetScale(0.73f);
            }
            else
            {
                SetScale(0.8f);
            }
        }

        private void SetScale(float transformScaleFactor)
        {
            // Example: 1920×1080 gives 1.778 × 0.8 ≈ 1.42, and 1024×768 gives 1.333 × 0.73 ≈ 0.97.
            float rightScale = _width / _height * transformScaleFactor;
            transform.localScale = _isEvent ? new Vector3(1,1,1) : new Vector3(rightScale, 1, 1);
        }

        private bool Approximately(float a, float b)
        {
            return Mathf.Abs(a - b) < 0.001;
        }
    }
}
