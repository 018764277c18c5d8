/*
 * A page-scroll button for a content rect moving inside a frame. Each frame it shows the active
 * image if more than 10 units of content remain in its direction, and the inactive image
 * otherwise. A click tweens the content one frame height that way over half a second, and upper
 * picks the direction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fencing
{
    public class ScrollerButton : MonoBehaviour, IPointerClickHandler
    {
        
        [SerializeField] private RectTransform target;
        [SerializeField] private RectTransform frame;
        [SerializeField] private Image active;
        [SerializeField] private Image inactive;

        private Tweener _tweener;
        [SerializeField] private bool upper = true;
        
        private void Update()
        {
            if (upper)
            {
                if (target.anchoredPosition.y > 10)
                {
                    active.enabled = true;
                    inactive.enabled = false;
                }
                else
                {
                    active.enabled = false;
                    inactive.enabled = true;
                }
            }
            else
            {
                // The scrollable range is content height minus frame height; 800 of content in a
                // 300 frame at y 480 leaves 20 and stays active, while y 495 leaves 5 and shows
                // the inactive image.
                float height = target.rect.height - frame.rect.height;
                if (height - target.anchoredPosition.y > 10)
                {
                    active.enabled = true;
                    inactive.enabled = false;
                }
                else
                {
                    active.enabled = false;
                    inactive.enabled = true;
                }
            }
        }

        private void OnDestroy()
        {
            DestroyTweener();
        }

        private void DestroyTweener()
        {
            if (_tweener != null)
            {
                _tweener.Kill();
                _tweener = null;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!active.enabled) return;
            // Clicks do nothing while the inactive image shows, and the upper button moves by
            // minus the frame height; killing the previous tween first keeps two tweens from
            // fighting over the position.
            var height = upper ? -frame.rect.height : frame.rect.height;
            DestroyTweener();
            _tweener = DOTween.To(() => target.anchoredPosition,
                x => { target.anchoredPosition = x; }, 
                    new Vector2(target.anchoredPosition.x, target.anchoredPosition.y + height), 0.5f);
        }
    }
}
