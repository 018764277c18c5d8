using UnityEngine;

namespace CameraTools.Sources
{
    // Kept on a replay camera: remembers its starting placement and field of view so a replay can restore
    // them after tweening the camera; static cameras are not turned to follow the action.
    public class CameraSettings : MonoBehaviour
    {
        [SerializeField]
        private bool _isStaticCamera;

        private bool _saved;
        private Vector3 _localPosition;
        private Quaternion _localRotation;
        private float _fieldOfView;

        public bool IsStaticCamera
        {
            get { return _isStaticCamera; }
        }

        private void Awake()
        {
            Save();
        }

        public void RestoreSettings()
        {
            if (!_saved)
            {
                Save();
                return;
            }

            transform.localPosition = _localPosition;
            transform.localRotation = _localRotation;
            Camera cam = GetComponent<Camera>();
            if (cam != null)
            {
                cam.fieldOfView = _fieldOfView;
            }
        }

        private void Save()
        {
            _saved = true;
            _localPosition = transform.localPosition;
            _localRotation = transform.localRotation;
            Camera cam = GetComponent<Camera>();
            _fieldOfView = cam != null ? cam.fieldOfView : 60f;
        }
    }
}
