/*
 * Each frame, sets the layout group's spacing to a share of the canvas width left over after the
 * items: (canvas width - item count × prefab width) × relative spacing. Example: a canvas 1000
 * wide with 4 items 200 wide and a factor of 0.25 gives 50.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using PestelLib.UI;

namespace Fencing
{
    internal class UILayouPercentSpacing : MonoBehaviour
    {
        [UnityDI.Dependency]
        private Gui _gui;
        [SerializeField]
        private HorizontalOrVerticalLayoutGroup _layoutGroup;
        [SerializeField]
        private float _relevantSpacing;
        [SerializeField]
        private float _itemCount;
        [SerializeField]
        private GameObject _prefab;

        private RectTransform _prefabeRectTransform;

        void OnEnable()
        {
            // Injection happens in OnEnable, so the Gui is set before Update reads it.
            ContainerHolder.Container.BuildUp(this);
            _prefabeRectTransform = _prefab.transform as RectTransform;
        }

        void Update()
        {
            RectTransform canvasRect = _gui.MainCanvas.transform as RectTransform;
            _layoutGroup.spacing = ((canvasRect.rect.width) - _itemCount * _prefabeRectTransform.rect.width) * _relevantSpacing;
        }
    }
}
