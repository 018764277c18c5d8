/*
 * Shows the _levelUp object once the sibling animated slider has caught up with a nonzero target,
 * and hides it whenever the target is about zero. It polls every frame and needs that slider
 * component on the same object from Start.
 */
using UnityEngine;

public class UIAnimatedSliderOnFilled : MonoBehaviour
{
    [SerializeField] private GameObject _levelUp;

    private UIAnimatedSliderBinding _slider;

    void Start()
    {
        _slider = GetComponent<UIAnimatedSliderBinding>();
        _levelUp.SetActive(false);
    }

    void Update()
    {
        if (Mathf.Approximately(_slider.TargetValue, 0))
        {
            _levelUp.SetActive(false);
            return;
        }

        // While the bar is still rising, leave the object as it is; once shown, it stays shown
        // until the target returns to zero.
        if (_slider.TargetValue - _slider.Value > 0)
        {
            return;
        }
        _levelUp.SetActive(true);
    }
}
