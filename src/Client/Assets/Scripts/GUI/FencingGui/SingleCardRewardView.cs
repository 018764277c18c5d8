/*
 * Exposes one reward card's inspector-assigned upgrade slider and counter text as read-only
 * properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class SingleCardRewardView:MonoBehaviour
    {
        [SerializeField] private Slider _upgradeSlider;
        public Slider UpgradeSlider => _upgradeSlider;
        
        [SerializeField] private Text _counterText;
        public Text CounterText => _counterText;
    }
}
