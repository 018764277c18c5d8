/*
 * At Start, sets the GridLayoutGroup's cell size on this object to this rect's full size, so one
 * cell fills the whole area. It also gives every direct child that same size unless
 * _setChildrenSize is off. This runs once, so later changes to the rect are not followed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class GridSizeFromRectTransform : MonoBehaviour
    {
        [SerializeField] private bool _setChildrenSize = true;
        
        private void Start()
        {
            var rectTransform = GetComponent<RectTransform>();
            var gridLayoutGroup = GetComponent<GridLayoutGroup>();
            gridLayoutGroup.cellSize = new Vector2(
                rectTransform.rect.width,
                rectTransform.rect.height);

            if (_setChildrenSize)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    var child = (RectTransform)transform.GetChild(i);
                    child.sizeDelta = new Vector2(
                        rectTransform.rect.width,
                        rectTransform.rect.height);
                }
            }
        }
    }
}
