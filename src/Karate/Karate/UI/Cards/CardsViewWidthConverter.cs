/*
 * Fits the cells of a grid layout to the width of a root container and converts a card index into
 * a ratio. CalculateWidth uses the container width if it is already known, or waits for it through
 * a coroutine. It then sets the cell size and right padding, which GetWidth reads back together
 * with the cached container width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    [RequireComponent(typeof(GridLayoutGroup))]
    [RequireComponent(typeof(RectTransform))]
    public class CardsViewWidthConverter : MonoBehaviour
    {
        [SerializeField]
        private float _defaultCellWidth = 254.3339f;
        
        [SerializeField]
        private RootContainer _rootContainer;

        [SerializeField]
        private RectTransform _nextButton;

        private float _defaultCellHeight;
        
        private GridLayoutGroup _gridLayout;
        
        private int _itemsCount;
        private float _rootContainerWidth;

        private void Awake()
        {
            _gridLayout = GetComponent<GridLayoutGroup>();
            _defaultCellHeight = _gridLayout.cellSize.y;
        }

        public void CalculateWidth()
        {
            if (_rootContainer.IsInitialized)
            {
                CalculateWidth(_rootContainer.Width);
            }
            else
            {
                StartCoroutine(_rootContainer.GetWidth(CalculateWidth));
            }
        }

        private void CalculateWidth(float rootContainerWidth)
        {
            _rootContainerWidth = rootContainerWidth;
            // Example: container 1000, left padding 40 and button x 20 give 980, so each cell is
            // about 326.7 wide. Height scales by 326.7 / default width, and the right padding
            // becomes 326 * 2 = 652, because the cast truncates before doubling.
            var width = rootContainerWidth - (_gridLayout.padding.left - _nextButton.anchoredPosition.x);
            width /= 3f;
            _gridLayout.cellSize = new Vector2(width, _defaultCellHeight * width / _defaultCellWidth);
            _gridLayout.padding.right = (int) _gridLayout.cellSize.x * 2;
        }

        public float GetWidth(int cardIndex, int cardsCount)
        {
            // The divisor is both paddings plus (count + 1) cells minus the cached container
            // width, and that width stays 0 until a CalculateWidth call completes.
            return cardIndex * _gridLayout.cellSize.x / (_gridLayout.padding.left + _gridLayout.padding.right +
                                                         (cardsCount + 1) * _gridLayout.cellSize.x
                                                         - _rootContainerWidth);
        }
    }
}
