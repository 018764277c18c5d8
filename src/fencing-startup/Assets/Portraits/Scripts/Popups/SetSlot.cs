/*
 * Shows one set slot. SetState hides it when the set has no card there; otherwise it shows the
 * slot and tints all its graphics with the active colour if the card is equipped, or the disabled
 * colour if not.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class SetSlot : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Graphic[] _graphics;

        [Header("State colors")]
        [SerializeField] private Color _disableColor;
        [SerializeField] private Color _activeColor;

        public void SetState(bool isActive, bool isEquipped)
        {
            if(!isActive)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            Color colorToSet = isEquipped ? _activeColor : _disableColor;

            foreach (Graphic graphic in _graphics)
            {
                graphic.color = colorToSet;
            }
        }
    }
}
