/*
 * Pulses the object's scale between 1 and 1 + _scale forever with a linear yoyo tween. Each enable
 * kills the previous tween and restarts from scale 1. For example, _scale 0.1 with _duration 0.5
 * swings between 1 and 1.1 every half second.
 */
using DG.Tweening;
using UnityEngine;

namespace Fencing
{
    public class ScaleBounceTween : MonoBehaviour
    {
        [SerializeField] private float _scale;
        [SerializeField] private float _duration;
        private Tween _tween;
        private Vector3 _endSize;
        
        private void OnEnable()
        {
            if (_tween != null)
            {
                _tween.Kill();
            }
            
            transform.localScale = Vector3.one;
            _endSize = transform.localScale + transform.localScale * this._scale;
            
            _tween = DOTween.To(()=> transform.localScale, x=> transform.localScale = x, _endSize, _duration)
                .SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Yoyo);
        }
    }
}
