/*
 * Exposes the card container's RectTransform and, on Start, initialises its card binding only when
 * that binding has no card root yet.
 */
using UnityEngine;

namespace Fencing
{
    public class ShopCardView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _mainCardContainer;
        
        public RectTransform Card => _mainCardContainer.GetComponent<RectTransform>();

        private void Start()
        {            
            var uiCardBinding = _mainCardContainer.GetComponent<UICardBinding>();
            if (uiCardBinding.CardRoot == null)
            {
                uiCardBinding.Init();
            }
        }
    }
}
