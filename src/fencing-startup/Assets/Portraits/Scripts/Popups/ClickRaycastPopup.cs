/*
 * Click catcher for popups. Click raycasts at the mouse position through the CanvasRaycaster,
 * forwards a pointer click to the first IPointerClickHandler hit, then raises Clicked.
 * BaseInitialize must run before Click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fencing
{
    public class ClickRaycastPopup : MonoBehaviour
    {
        private CanvasRaycaster _raycaster;

        public event Action Clicked;

        public void BaseInitialize(CanvasRaycaster canvasRaycaster)
        {
            _raycaster = canvasRaycaster;
        }
        
        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        public void Click()
        {
            Vector3 mousePosition = Input.mousePosition;
            List<IPointerClickHandler> targets = _raycaster.Raycast<IPointerClickHandler>(mousePosition);

            // Only the first hit gets the click; when nothing is hit, only the Clicked event
            // fires.
            IPointerClickHandler target = targets.Count > 0 ? targets[0] : null;
            if (!ReferenceEquals(target, null))
                target.OnPointerClick(new PointerEventData(EventSystem.current));
            
            OnClicked();
        }

        protected virtual void OnClicked()
        {
            Clicked?.Invoke();
        }
    }
}
