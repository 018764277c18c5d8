/*
 * Animates a UI card between a selected and a deselected look. Select and DeselectAnim tween the
 * RectTransform scale and the colour of every graphic in _componentsToFade in parallel, while
 * Deselect applies the deselected look at once. One DOTween sequence is shared, and each animated
 * call kills it and builds a new one. Click handling is passed through to the required Button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fencing
{
    [RequireComponent(typeof(RectTransform)),
     RequireComponent(typeof(Button))]
    public class CardBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Graphic[] _componentsToFade;

        private Button _button;
        private RectTransform _rectTransform;
        /// <summary>
        /// Reused by Select and DeselectAnim. Awake creates it so that the first CleanSequence has
        /// a sequence to kill.
        /// </summary>
        private Sequence _selectSequence;

        [Header("Deselect Animation:")][SerializeField]
        private Color _defaultColor = Color.white;
        [SerializeField]
        private Color _deselectColor = Color.grey;


        private void Awake()
        {
            _rectTransform = (RectTransform) transform;
            _button = GetComponent<Button>();

            _selectSequence = DOTween.Sequence();
        }

        public void Select(Vector3 scale, float duration = 0.4f)
        {
            CleanSequence();

            _selectSequence.Append(_rectTransform.DOScale(scale, duration));

            foreach (var component in _componentsToFade)
            {
                // Join runs each colour tween alongside the scale tween, so all of them finish
                // after duration seconds.
                _selectSequence.Join(component.DOColor(_defaultColor, duration));
            }
        }

        public void Deselect()
        {
            // There is no tween here: the scale and colours change immediately.
            _rectTransform.localScale = Vector3.one;

            foreach (var component in _componentsToFade)
            {
                component.color = _deselectColor;
            }
        }

        public void DeselectAnim(float duration = 0.4f)
        {
            CleanSequence();

            _selectSequence.Append(_rectTransform.DOScale(Vector3.one, duration));

            foreach (var component in _componentsToFade)
            {
                _selectSequence.Join(component.DOColor(_deselectColor, duration));
            }
        }

        public void AddClickListener(UnityAction action)
        {
            _button.onClick.AddListener(action);
        }

        public void RemoveClickListeners()
        {
            _button.onClick.RemoveAllListeners();
        }

        private void CleanSequence()
        {
            // Kill(false) stops the tweens where they are without jumping them to their end
            // values, so the next animation starts from the current scale and colour.
            if (_selectSequence != null) _selectSequence.Kill(false);

            _selectSequence = DOTween.Sequence();
        }
    }
}
