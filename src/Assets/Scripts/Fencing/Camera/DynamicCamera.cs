using UnityEngine;

namespace Fencing
{
    // The fighting camera's follow mode: once given a target it slides along the track after it,
    // keeping the sideways offset it had when the target was set.
    public class DynamicCamera : MonoBehaviour
    {
        [SerializeField]
        private float _followSpeed = 5f;

        private Transform _followTarget;
        private float _offsetX;

        public void SetFollowTarget(Transform target)
        {
            _followTarget = target;
            _offsetX = target != null ? transform.position.x - target.position.x : 0f;
        }

        public void ResetFollowTarget()
        {
            _followTarget = null;
        }

        private void LateUpdate()
        {
            if (_followTarget == null)
            {
                return;
            }

            Vector3 pos = transform.position;
            pos.x = Mathf.Lerp(pos.x, _followTarget.position.x + _offsetX, Mathf.Clamp01(_followSpeed * Time.deltaTime));
            transform.position = pos;
        }
    }
}
