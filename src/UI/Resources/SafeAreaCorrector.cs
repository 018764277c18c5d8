/*
 * On Awake, gets the SafeAreaManager from the dependency container and clamps this RectTransform's
 * anchors to the screen's safe area.
 */
using JetBrains.Annotations;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    [RequireComponent(typeof(RectTransform))]
    public class SafeAreaCorrector : MonoBehaviour
    {
        [Dependency]
        private SafeAreaManager _safeAreaManager;

        [UsedImplicitly]
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _safeAreaManager.HandleArea((RectTransform)transform);
        }
    }
}
