/*
 * Lays out RectTransform children left to right every frame, also in edit mode, each placed right
 * after the previous by width; other children are skipped.
 */
using UnityEngine;

namespace Fencing
{
    [ExecuteInEditMode]
    public class HorizontalAligner : MonoBehaviour
    {
        private RectTransform _rectTransform;
        
        public void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        public void Update()
        {
            float sum = 0;
            
            for (var i = 0; i < transform.childCount; i++)
            {
                if (!(transform.GetChild(i) is RectTransform rectChild))
                {
                    continue;
                }

                // The x offset subtracts half the parent's width; with centred anchors and pivots,
                // a 300-wide parent with children 100 and 50 wide gives x = -100 and x = -25.
                rectChild.anchoredPosition =
                    new Vector2(sum + rectChild.rect.width / 2 - _rectTransform.rect.width / 2, rectChild.anchoredPosition.y);
                sum += rectChild.rect.width;
            }
        }
    }
}
