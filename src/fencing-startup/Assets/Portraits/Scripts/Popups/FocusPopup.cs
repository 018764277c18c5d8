/*
 * Ties a click catcher to this popup: enabling the popup activates the catcher, and disabling the
 * popup deactivates it.
 */
using UnityEngine;

namespace Fencing
{
    public class FocusPopup : MonoBehaviour
    {
        [SerializeField] protected ClickRaycastPopup _clickRaycaster;

        private void OnEnable()
        {
            _clickRaycaster.Activate();
        }

        private void OnDisable()
        {
            _clickRaycaster.Deactivate();
        }
    }
}
