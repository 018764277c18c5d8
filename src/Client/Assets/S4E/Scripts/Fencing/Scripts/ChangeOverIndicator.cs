/*
 * Rotates an indicator object to show whether the viewed fencer attacks or defends. SetEnabled
 * shows or hides it and works out the two target rotations from which way the top camera faces.
 * SetAttack and SetDefend then snap or tween between those rotations. SetEnabled(true) has to run
 * first, or both rotations are still the identity default.
 */
using DG.Tweening;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class ChangeOverIndicator : MonoBehaviour
    {
        [Dependency] private CameraStack _cameraStack;

        [SerializeField] private Transform _object;

        private Quaternion _attackRotation;
        private Quaternion _defendRotation;

        private Tweener _tweener;

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        /// <summary>
        /// On enable, the local rotation is reset to identity before taking the dot product so the
        /// test uses the unrotated facing. When the object's forward points against the camera's
        /// forward (dot &lt; 0), attack is the identity and defend is a 180° yaw; otherwise the two
        /// are swapped. Disabling keeps the previous rotations.
        /// </summary>
        public void SetEnabled(bool isEnabled)
        {
            if (isEnabled)
            {
                Transform cameraTransform = _cameraStack.TopCamera.transform;
                _object.localRotation = Quaternion.identity;

                float dotAngle = Vector3.Dot(cameraTransform.forward, _object.forward);
                if (dotAngle < 0)
                {
                    _attackRotation = Quaternion.Euler(0, 0, 0);
                    _defendRotation = Quaternion.Euler(0, 180, 0);
                }
                else
                {
                    _attackRotation = Quaternion.Euler(0, 180, 0);
                    _defendRotation = Quaternion.Euler(0, 0, 0);
                }
            }

            // Any running flip tween is killed, so it cannot keep rotating the object after it is
            // shown or hidden.
            if (_tweener != null)
            {
                _tweener.Kill();
            }

            _object.gameObject.SetActive(isEnabled);
            _object.localRotation = _attackRotation;
        }

        /// <summary>
        /// Kills any running flip so two tweens never fight. It then either snaps to the attack
        /// rotation or turns there over 0.5 s with OutCubic easing.
        /// </summary>
        public void SetAttack(bool instant)
        {
            if (_tweener != null)
            {
                _tweener.Kill();
            }

            if (instant)
            {
                _object.localRotation = _attackRotation;
            }
            else
            {
                _tweener = _object.DOLocalRotateQuaternion(_attackRotation, 0.5f).SetEase(Ease.OutCubic);
            }
        }

        /// <summary>
        /// Same as SetAttack, but with the defend rotation as the target.
        /// </summary>
        public void SetDefend(bool instant)
        {
            if (_tweener != null)
            {
                _tweener.Kill();
            }

            if (instant)
            {
                _object.localRotation = _defendRotation;
            }
            else
            {
                _tweener = _object.DOLocalRotateQuaternion(_defendRotation, 0.5f).SetEase(Ease.OutCubic);
            }
        }
    }
}
