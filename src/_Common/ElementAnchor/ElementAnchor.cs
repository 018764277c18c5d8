/*
 * Keeps _self just to the right of _target on every frame, in the editor too. The new x is the
 * target's x plus its width (0 when inactive) plus _offset, and y is unchanged. Example: x 50,
 * width 100 and offset 10 give 160.
 */
using UnityEngine;

namespace Fencing
{
    [ExecuteInEditMode]
    public class ElementAnchor : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _target;

        [SerializeField]
        private RectTransform _self;

        [SerializeField]
        private float _offset;

        private void Update()
        {
            var targetWidth = _target.gameObject.activeInHierarchy ? _target.rect.width : 0;
            _self.anchoredPosition = new Vector2(_target.anchoredPosition.x + targetWidth + _offset, _self.anchoredPosition.y);
        }
    }
}
