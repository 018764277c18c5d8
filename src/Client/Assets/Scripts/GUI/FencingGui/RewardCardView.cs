/*
 * Unity view for one reward card. Initialize prepares the main card's binding, points
 * FitOnScaledSize at it and caches the SingleCardRewardView under each container, so MainCardView
 * and UpgradeCardView stay null until it is called.
 */
using Fencing.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class RewardCardView : MonoBehaviour
    {
        [SerializeField] private GameObject _upgradeCardContainer;
        [SerializeField] private GameObject _mainCardContainer;
        
        public SingleCardRewardView UpgradeCardView { get; private set; }
        public SingleCardRewardView MainCardView { get; private set; }

        public RectTransform MainCard => _mainCardContainer.GetComponent<RectTransform>();
        public RectTransform UpgradeCard => _upgradeCardContainer.GetComponent<RectTransform>();

        public void Initialize()
        {
            var ubind = _mainCardContainer.GetComponent<UICardBinding>();
            // Init only runs when the binding has no CardRoot yet, so calling Initialize again
            // does not rebuild the card.
            if (ubind.CardRoot == null)
            {
                ubind.Init();
            }

            gameObject.GetComponent<FitOnScaledSize>().TargetRectTransform =ubind.GetComponent<RectTransform>() ;

            MainCardView = _mainCardContainer.GetComponentInChildren<SingleCardRewardView>();
            // GetComponentInChildren also checks the container itself and returns null when
            // neither it nor its children has the component.
            UpgradeCardView = _upgradeCardContainer.GetComponentInChildren<SingleCardRewardView>();
        }
    }
}
