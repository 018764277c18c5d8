/*
 * Resizes this RectTransform on every physics step to the child's size plus padding, multiplied by
 * the child's local scale. Space is added once to the width and twice to the height. The child
 * comes from the inspector or, if none is set, from the first child at Start.
 */
using UnityEngine;

namespace Fencing.UI
{
    internal class FitOnChildScaledSize : MonoBehaviour
    {
        #pragma warning disable 649
        [SerializeField] private RectTransform _childRectTransform;
        #pragma warning restore 649

        private RectTransform _rectTransform;

        public float Space { get; set; }

        private void Start()
        {
            _rectTransform = GetComponent<RectTransform>();

            if (_childRectTransform != null) return;
            
            if (transform.childCount > 0)
                _childRectTransform = transform.GetChild(0).GetComponent<RectTransform>();
        }

        private void FixedUpdate()
        {
            if (_childRectTransform != null)
            {

                // Example: a 100x40 child with Space 10 and scale 0.5 gives (110*0.5, 60*0.5) =
                // 55x30.
                _rectTransform.sizeDelta = new Vector2(
                    (_childRectTransform.sizeDelta.x + Space) * _childRectTransform.localScale.x,
                    (_childRectTransform.sizeDelta.y + Space * 2) * _childRectTransform.localScale.y);
            }

        }
    }
}
