/*
 * On Awake, shifts this RectTransform's anchored position inward by the safe-area inset on the
 * edge chosen in the inspector; only Left and Right are accepted.
 */
using JetBrains.Annotations;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class SafeAreaPointCorrector : MonoBehaviour
    {
        [UsedImplicitly]
        [SerializeField]
        private PointEdge _edge;

        [Dependency]
        private SafeAreaManager _safeAreaManager;

        [UsedImplicitly]
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _safeAreaManager.HandlePoint((RectTransform)transform, _edge);
        }
    }
}
