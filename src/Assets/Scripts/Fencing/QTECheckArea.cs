/*
 * Highlights the zone where quick-time elements must be hit, and decides whether an element is
 * inside it. Positions are read as the distance from x = 0 of the element's anchor, so the zone
 * works the same way for both movement directions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class QTECheckArea : MonoBehaviour
    {
        [SerializeField] private Image _idleImage;
        [SerializeField] private List<Image> _activeImages;

        private RectTransform _rectTransform;
        private bool _isActive;

        public RectTransform RectTransform
        {
            get { return _rectTransform; }
        }

        public float Size
        {
            get { return _rectTransform.rect.width; }
        }

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        public bool IsElementInside(RectTransform element)
        {
            var dist = element.anchoredPosition.x;
            // Inside means farther than half the element's width from x = 0 and nearer than the
            // area's width. For example, with Size 200 and an element width of 60, x = 150 or -150
            // is inside, but x = 20 is not.
            return Mathf.Abs(dist) < Size && Mathf.Abs(dist) > element.rect.width / 2f;
        }

        public void CheckState(List<QTESequenceElementModel> elements)
        {
            // if there is active element - highlight ui
            for (var j = 0; j < elements.Count; ++j)
            {
                if (elements[j].State == QTESequenceElementState.Active)
                {
                    _activeImages.ForEach(img => img.enabled = true);
                    _idleImage.enabled = false;
                    return;
                }
            }
            _activeImages.ForEach(img => img.enabled = false);
            _idleImage.enabled = true;
        }
    }
}
