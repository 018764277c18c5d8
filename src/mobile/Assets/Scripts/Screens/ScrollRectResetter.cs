/*
 * Puts the ScrollRect back to inspector-set normalized positions each time it is enabled, so
 * reopening the screen shows the same starting area; 0 is left or bottom and 1 is right or top.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectResetter : MonoBehaviour
    {
        [SerializeField] private float DefaultHorizontalPosition;
        [SerializeField] private float DefaultVerticalPosition;

        private ScrollRect _scrollRect;

        private void Awake()
        {
            _scrollRect = GetComponent<ScrollRect>();
        }
        
        private void OnEnable()
        {
            _scrollRect.horizontalNormalizedPosition = DefaultHorizontalPosition;
            _scrollRect.verticalNormalizedPosition = DefaultVerticalPosition;
        }
    }
}
