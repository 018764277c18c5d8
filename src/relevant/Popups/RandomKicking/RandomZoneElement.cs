/*
 * A tap target for a timing mini-game. An outer circle starts at a random size and shrinks at a
 * random speed until it reaches its layout width. It then gives the player a short window to tap:
 * a tap turns it the success color and raises OnSuccess, and a timeout marks it failed and raises
 * OnFailed. Freeze stops all further updates and tap handling.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fencing
{
    public class RandomZoneElement : MonoBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// Bounds for the random starting width and height of the outer circle, picked in Awake.
        /// </summary>
        [SerializeField] 
        private float _minSize = 70.0f;

        [SerializeField] 
        private float _maxSize = 125.0f;

        private float _targetSize;

        /// <summary>
        /// Bounds for the shrink speed in size units per second. For example, starting at 125 with
        /// a target of 100 at speed 2 takes 12.5 seconds.
        /// </summary>
        [SerializeField] 
        private float _minSpeed = 1.0f;

        [SerializeField] 
        private float _maxSpeed = 2.0f;

        private float _speed;

        /// <summary>
        /// Seconds allowed after reaching the target size before the tap counts as failed.
        /// </summary>
        [SerializeField] 
        private float _timeToInteract = 0.1f;

        private float _focusedTimestamp;

        [SerializeField] 
        private Image _bigCircle;

        [SerializeField] 
        private Image _centerFill;

        [SerializeField] 
        private Image _mainCircle;

        [SerializeField] 
        private Color _successColor;

        [SerializeField] 
        private Color _failedColor;

        [SerializeField] 
        private CompositeVFX _failedVfx;

        [SerializeField] 
        private CompositeVFX _successVfx;

        public event System.Action OnSuccess = () => { };

        public event System.Action OnFailed = () => { };
        
        public event System.Action OnStartWaitingClick = () => { };

        /// <summary>
        /// Measured in scaled game time, so it stops while Time.timeScale is 0.
        /// </summary>
        private float TimeFromFocus => Time.time - _focusedTimestamp;

        private enum ZoneState
        {
            Growing,
            WaitingTap,
            Success,
            Failed,
            Frozen
        }

        private ZoneState _state;

        private void Awake()
        {
            // The target is read from the layout before the next lines overwrite the size.
            _targetSize = _bigCircle.rectTransform.rect.width;
            _speed = Random.Range(_minSpeed, _maxSpeed);
            
            _centerFill.enabled = false;

            // If the random start is at or below the target, the first Update snaps to the target
            // and opens the tap window straight away.
            var startSizeValue = Random.Range(_minSize, _maxSize);
            _bigCircle.rectTransform.sizeDelta = new Vector2(startSizeValue, startSizeValue);
        }

        private void Update()
        {
            switch (_state)
            {
                case ZoneState.Growing:
                    var currentSize = _bigCircle.rectTransform.sizeDelta.x;
                    // Subtracts speed times the frame time from the current width.
                    var newSize = currentSize - (_speed * Time.deltaTime);
                     _bigCircle.rectTransform.sizeDelta = new Vector2(newSize, newSize);

                    // Snaps to the exact target and records the moment, which starts the tap
                    // window.
                    if (_bigCircle.rectTransform.sizeDelta.x <= _targetSize)
                    {
                        _bigCircle.rectTransform.sizeDelta = new Vector2(_targetSize, _targetSize);
                        _focusedTimestamp = Time.time;
                        _centerFill.enabled = true;
                        _state = ZoneState.WaitingTap;
                        OnStartWaitingClick();
                    }
                    break;
                case ZoneState.WaitingTap:
                    // With the default 0.1, a tap must arrive within a tenth of a second of the
                    // window opening.
                    if (TimeFromFocus > _timeToInteract)
                    {
                        SetFailed();
                        OnFailed();
                    }
                    break;
                case ZoneState.Success:
                    break;
                case ZoneState.Failed:
                    break;
            }
        }

        public void Freeze()
        {
            _state = ZoneState.Frozen;
        }
        
        /// <summary>
        /// Public so outside code can fail the zone; calling it directly does not raise OnFailed.
        /// </summary>
        public void SetFailed()
        {
            _state = ZoneState.Failed;
            _centerFill.color = _failedColor;
            _mainCircle.color = _failedColor;
            _failedVfx.Play();
        }
           
        public void OnPointerDown(PointerEventData eventData)
        {
            // Taps count only during the window. Taps while shrinking, after a result, or while
            // frozen are ignored.
            if (_state != ZoneState.WaitingTap)
            {
                return;
            }

            _state = ZoneState.Success;
            _centerFill.color = _successColor;
            _mainCircle.color = _successColor;
            _successVfx.Play();
            OnSuccess();
        }
    }
}
