/*
 * On Awake, applies an alternate scale when the screen is narrower than the configured
 * width-to-height ratio.
 */
using UnityEngine;

namespace Fencing
{
    class ScalerAspectRatio : MonoBehaviour
    {
        // width / height
        [SerializeField] float _ratio;
        [SerializeField] Vector3 _onRationLessScale = Vector3.one;

        void Awake()
        {
            var height = (float)Screen.height;
            var width = (float)Screen.width;
            // Checked only once. A 1080 by 1920 screen gives 0.5625, which is below a ratio of
            // 0.6.
            if (width / height < _ratio)
            {
                gameObject.transform.localScale = _onRationLessScale;
            }
        }
	}
}
