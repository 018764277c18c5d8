// Shows the models of a preview room one at a time: a turn of the preview swaps the shown model; zoom scales it up.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fencing
{
    public class ObjectPreview : MonoBehaviour
    {
        [SerializeField] private float _rotationSpeed = 720f;
        [SerializeField] private float _zoomScale = 1.5f;

        private readonly List<Transform> _models = new List<Transform>();
        private int _shownIndex = -1;
        private int _targetIndex = -1;
        private bool _isRotating;
        private float _rotatedAngle;
        private Quaternion _startRotation;
        private bool _isZoomed;
        private Vector3 _normalScale;

        public event Action OnStartRotation = () => { };
        public event Action OnEndRotation = () => { };

        public bool IsZoomed
        {
            get { return _isZoomed; }
        }

        // A model already held (the room is set up again after each battle) stays as it is.
        public void AddModel(Transform model)
        {
            if (model == null || _models.Contains(model))
            {
                return;
            }
            _models.Add(model);
            if (_shownIndex < 0)
            {
                _shownIndex = _models.Count - 1;
            }
            model.gameObject.SetActive(_models.Count - 1 == _shownIndex);
        }

        public void ShowIndex(int index)
        {
            if (index < 0 || index >= _models.Count || index == _targetIndex || (index == _shownIndex && !_isRotating))
            {
                return;
            }
            _targetIndex = index;
            if (_isRotating)
            {
                return;
            }
            _isRotating = true;
            _rotatedAngle = 0f;
            _startRotation = transform.localRotation;
            OnStartRotation();
        }

        public void ToggleZoom()
        {
            if (!_isZoomed)
            {
                _normalScale = transform.localScale;
            }
            _isZoomed = !_isZoomed;
            transform.localScale = _isZoomed ? _normalScale * _zoomScale : _normalScale;
        }

        private void Update()
        {
            if (!_isRotating)
            {
                return;
            }
            float previousAngle = _rotatedAngle;
            _rotatedAngle = Mathf.Min(360f, _rotatedAngle + _rotationSpeed * Time.deltaTime);
            if (previousAngle < 180f && _rotatedAngle >= 180f)
            {
                SwapModel();
            }
            transform.localRotation = _startRotation * Quaternion.AngleAxis(_rotatedAngle, Vector3.up);
            if (_rotatedAngle >= 360f)
            {
                transform.localRotation = _startRotation;
                if (_targetIndex != _shownIndex)
                {
                    _rotatedAngle = 0f;
                    return;
                }
                _isRotating = false;
                _targetIndex = -1;
                OnEndRotation();
            }
        }

        private void SwapModel()
        {
            for (int i = 0; i < _models.Count; i++)
            {
                if (_models[i] != null)
                {
                    _models[i].gameObject.SetActive(i == _targetIndex);
                }
            }
            _shownIndex = _targetIndex;
        }
    }
}
