/*
 * On Awake, applies the operation chosen in the inspector, which widens or narrows one side of
 * this RectTransform's anchors by that side's safe-area inset.
 */
using JetBrains.Annotations;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class SafeAreaSizeCorrector : MonoBehaviour
    {
        [UsedImplicitly]
        [SerializeField]
        private Operation _currentOperation;

        [Dependency]
        private SafeAreaManager _safeAreaManager;

        [UsedImplicitly]
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _safeAreaManager.HandleSize((RectTransform)transform, _currentOperation);
        }
    }
}
