/*
 * Sizes this RectTransform on each physics step to a target's size times the target's local scale,
 * adding the x of the optional _space provider to the width only. TargetRectTransform lets code
 * swap the target at runtime, and a null target leaves the size unchanged.
 */
using UnityEngine;

namespace Fencing.UI
{
    internal class FitOnScaledSize : MonoBehaviour
    {
        #pragma warning disable 649
        [SerializeField] private RectTransform _childRectTransform;
        [SerializeField] private NData.VectorProvider _space;
        #pragma warning restore 649

        private RectTransform _rectTransform;

        public RectTransform TargetRectTransform
        {
            get => _childRectTransform;
            set => _childRectTransform = value;
        }
        
        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        private void FixedUpdate()
        {
            // Example: a 200x50 target at scale 0.8 with space x 20 gives 160+20 = 180 wide and 40
            // high.
            if (_childRectTransform != null)
                _rectTransform.sizeDelta = new Vector2(
                    _childRectTransform.sizeDelta.x * _childRectTransform.localScale.x + (_space != null ? _space.x : 0),
                    _childRectTransform.sizeDelta.y * _childRectTransform.localScale.y);
        }
    }
}
