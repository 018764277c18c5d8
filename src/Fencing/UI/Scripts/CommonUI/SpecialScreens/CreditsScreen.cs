/*
 * Scrolls a credits RectTransform at _speed units per second and closes the screen through Gui
 * once the content has moved past its last child, or as soon as the user clicks it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityDI;

namespace Fencing
{
    public class CreditsScreen : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private RectTransform _root;
        [SerializeField] private float _speed;

        [Dependency] private PestelLib.UI.Gui _gui;
        
        private RectTransform _lastChild;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            
            // The last child is taken once, so _root needs at least one child when Awake runs.
            _lastChild = (RectTransform)_root.transform.GetChild(_root.transform.childCount - 1);
        }
        
        private void OnEnable()
        {
            // Each time the screen is enabled, the scroll restarts from the top.
            _root.anchoredPosition = Vector2.zero;
        }

        private void Update()
        {
            // Ends when the distance scrolled exceeds the last child's offset plus its height; a
            // last child at y -900 with height 100 closes the screen after 1000 units.
            if (Mathf.Abs(_root.anchoredPosition.y) > Mathf.Abs(_lastChild.anchoredPosition.y) + _lastChild.rect.height)
            {
                // Disabling first stops any later Update from scrolling or closing again.
                enabled = false;
                _gui.Close(gameObject);
                return;
            }
            var pos = _root.anchoredPosition;
            pos.y -= _speed * Time.deltaTime;
            _root.anchoredPosition = pos;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _gui.Close(gameObject);
        }
    }
}
