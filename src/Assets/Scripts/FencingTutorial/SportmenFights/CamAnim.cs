/*
 * Turns the camera within pitch and yaw limits, using device rotation on mobile and the mouse
 * position elsewhere. The result is blended against the starting rotation by Scale. Start sets
 * Scale to 0, so the camera keeps its starting rotation until something raises Scale toward 1.
 */
using System;

using UnityEngine;

namespace Fencing
{
    public class CamAnim : MonoBehaviour
    {
        private Camera _camera;

        [SerializeField] private float YawMin;
        [SerializeField] private float YawMax;
        [SerializeField] private float PitchMin;
        [SerializeField] private float PitchMax;
        [SerializeField] private float _gyroSensX = 0.05f;
        [SerializeField] private float _gyroSensY = 0.05f;
        [SerializeField] private Vector2 _maxGyroSpeed;
        
        private float Pitch;
        private float Yaw;
        private Quaternion _desiredRotation;
        private Quaternion _defaultRotation;
        public float Scale = 1;

        void Start()
        {
            Scale = 0;
            _camera = GetComponent<Camera>();
            Input.gyro.updateInterval = 0.01f;
            Input.gyro.enabled = true;

            // Both angles start at the middle of their ranges; for example, PitchMin -10 and
            // PitchMax 10 give 0.
            Pitch = (PitchMin + PitchMax) / 2;
            Yaw = (YawMin + YawMax) / 2;

            _defaultRotation = transform.rotation;
        }

        void Update()
        {
            if (Application.isMobilePlatform)
            {
                Vector3 gyroSpeed = new Vector3
                {
                    x = Input.gyro.rotationRate.x * _gyroSensX,
                    y = Input.gyro.rotationRate.y * _gyroSensY * 2,
                    z = Input.gyro.rotationRate.z
                };

                // Rotation rate times sensitivity is capped per axis and then added once per
                // frame. For example, a rate of 2 with sensitivity 0.05 gives 0.1, which is cut to
                // 0.05 if _maxGyroSpeed.x is 0.05.
                if (Mathf.Abs(gyroSpeed.x) > _maxGyroSpeed.x)
                {
                    gyroSpeed.x = _maxGyroSpeed.x * Mathf.Sign(gyroSpeed.x);
                }

                if (Mathf.Abs(gyroSpeed.y) > _maxGyroSpeed.y)
                {
                    gyroSpeed.y = _maxGyroSpeed.y * Mathf.Sign(gyroSpeed.y);
                }

                var deltaPitch = gyroSpeed.x;

                Pitch += deltaPitch;
                // Clamping between the Min and Max of the limits lets the inspector give them in
                // either order.
                Pitch = Mathf.Clamp(Pitch, Mathf.Min(PitchMin, PitchMax), Mathf.Max(PitchMin, PitchMax));

                Yaw += gyroSpeed.y;
                Yaw = Mathf.Clamp(Yaw, Math.Min(YawMin, YawMax), Mathf.Max(YawMin, YawMax));

                _desiredRotation = Quaternion.Euler(Pitch, Yaw, 0);
            }
            else
            {
                // The mouse position becomes a 0..1 fraction of the screen. For example, a pointer
                // at 75% of the width with yaw limits -20 and 20 gives a yaw of 10.
                var mouse_X = Input.mousePosition.x / Screen.width;
                var mouse_Y = Input.mousePosition.y / Screen.height;
            
                var pitch = Mathf.Lerp(PitchMin, PitchMax, mouse_Y);
                var yaw = Mathf.Lerp(YawMin, YawMax, mouse_X);
            
                _desiredRotation = Quaternion.Euler(pitch, yaw, 0);
            }
            
            // Quaternion.Lerp clamps Scale to 0..1. At 0 the camera keeps its starting rotation;
            // at 1 it takes the full desired rotation.
            _camera.transform.localRotation = Quaternion.Lerp(_defaultRotation, _desiredRotation, Scale);
        }
    }
}
