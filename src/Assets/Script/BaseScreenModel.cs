/*
 * Base for screens that get their dependencies injected on InitParent and that, on Close or Hide,
 * first raise OnClose with themselves and then ask the Gui to hide their game object.
 */
using System;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public abstract class BaseScreenModel : MonoBehaviour
    {
        [Dependency]
        protected PestelLib.UI.Gui Gui;

        public event Action<BaseScreenModel> OnClose = delegate { };

        protected virtual void InitParent()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        protected void Close()
        {
            OnClose(this);
            Gui.Hide(gameObject);
        }

        protected void Hide()
        {
            OnClose(this);
            Gui.Hide(gameObject);
        }
    }
}
