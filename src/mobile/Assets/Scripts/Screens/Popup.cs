/*
 * Base for popups that take a parameter when shown. Show stores the parameter as Context,
 * activates the GameObject and raises Opened; Hide deactivates it and raises Closed. IsShow keeps
 * the flag and the GameObject's active state in step.
 */
using System;
using UnityEngine;

namespace Fencing
{
    public abstract class Popup<TParameter> : MonoBehaviour
    {
        public event Action Opened;
        public event Action Closed;

        private bool _isShow;

        public bool IsShow
        {
            get { return _isShow; }
            set
            {
                _isShow = value;
                gameObject.SetActive(_isShow);
            }
        }

        protected TParameter Context { get; private set; }

        public virtual void Show(TParameter parameter)
        {
            Context = parameter;
            IsShow = true;
            OnOpened();
        }

        public virtual void Hide()
        {
            IsShow = false;
            OnClosed();
        }

        protected virtual void OnOpened()
        {
            // The early return avoids invoking a delegate with no subscribers; overrides of
            // OnOpened or OnClosed must call base to keep the events firing.
            if (Opened == null) return;

            Opened();
        }

        protected virtual void OnClosed()
        {
            if (Closed == null) return;

            Closed();
        }
    }
}
