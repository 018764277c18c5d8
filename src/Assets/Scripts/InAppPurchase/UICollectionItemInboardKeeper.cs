// Scrolls a list so that one of its items is in view (by the item's place among the list's items).
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class UICollectionItemInboardKeeper : MonoBehaviour
    {
        [SerializeField] private ScrollRect _scrollRect;

        public void SnapTo(GameObject item)
        {
            if (_scrollRect == null)
            {
                _scrollRect = GetComponent<ScrollRect>();
            }
            if (item == null || _scrollRect == null || _scrollRect.content == null)
            {
                return;
            }

            Transform content = _scrollRect.content;
            Transform entry = item.transform;
            while (entry != null && entry.parent != content)
            {
                entry = entry.parent;
            }
            if (entry == null)
            {
                return;
            }

            float position = content.childCount > 1 ? (float)entry.GetSiblingIndex() / (content.childCount - 1) : 0f;
            if (_scrollRect.horizontal)
            {
                _scrollRect.horizontalNormalizedPosition = position;
            }
            if (_scrollRect.vertical)
            {
                _scrollRect.verticalNormalizedPosition = 1f - position;
            }
        }
    }
}
