/*
 * Shakes a camera transform whenever either fighter lands an approved hit, playing one preset at a
 * time. CameraShakeController fills its attack references by injection in Start, subscribes to
 * both hit events, and picks a random preset on each hit. Update then calls the active preset's
 * Shake once per frame until it reports that it has finished. CameraShakePreset captures the
 * target's rotation on Activate, adds curve-driven Euler offsets each frame, and restores that
 * rotation when its time runs out.
 */
using System;
using System.Linq;

using UnityEngine;

using UnityDI;

namespace Fencing
{
    public class CameraShakeController : MonoBehaviour
    {
        [SerializeField]
        private CameraShakePreset[] _presets;

        [SerializeField]
        private string _debugShake;

        [SerializeField]
        private bool _toggleDebugShake;

        [Dependency("Player")]
        private PlayerAttack _playerAttack;
        
        [Dependency("Opponent")]
        private PlayerAttack _opponentAttack;
        
        /// <summary>
        /// The preset currently playing, or null when idle. Both hit handlers and the debug trigger
        /// check it, so a hit that arrives during a shake is ignored and shakes never overlap.
        /// </summary>
        private CameraShakePreset _activeShake;

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);

            _playerAttack.OnHitApproved += OnPlayerHitApproved;
            _opponentAttack.OnHitApproved += OnOpponentHitApproved;
        }

        private void OnDestroy()
        {
            if (_playerAttack != null)
            {
                _playerAttack.OnHitApproved -= OnPlayerHitApproved;
            }
            
            if (_opponentAttack != null)
            {
                _opponentAttack.OnHitApproved -= OnOpponentHitApproved;
            }
        }

        private void Update()
        {
            if (_toggleDebugShake)
            {
                // The inspector toggle is reset so that one click gives one shake. The debug shake
                // always inverts Y. _debugShake must match a preset Id, because First throws when
                // nothing matches.
                _toggleDebugShake = false;
                if (_activeShake == null)
                {
                    _activeShake = _presets.First(x => x.Id == _debugShake);
                    _activeShake.Activate(true);
                }
            }

            if (_activeShake != null)
            {
                bool keepAlive = _activeShake.Shake();
                if (!keepAlive)
                {
                    _activeShake = null;
                }
            }
        }

        private void OnPlayerHitApproved()
        {
            if (_activeShake != null)
            {
                return;
            }
            
            // Random.Range with integers excludes the upper bound, so the index runs from 0 to
            // Length - 1. The array needs at least one preset.
            _activeShake = _presets[UnityEngine.Random.Range(0, _presets.Length)];
            _activeShake.Activate(false);
        }
        
        private void OnOpponentHitApproved()
        {
            if (_activeShake != null)
            {
                return;
            }
            
            _activeShake = _presets[UnityEngine.Random.Range(0, _presets.Length)];
            _activeShake.Activate(true);
        }
    }

    [Serializable]
    public class CameraShakePreset
    {
        public string Id
        {
            get
            {
                return _id;
            }
        }

        [SerializeField]
        private string _id;
        
        [SerializeField]
        private Transform _target;
        
        [SerializeField]
        private float _amplitude = 3f;
        
        [SerializeField]
        private AnimationCurve _xCurve;
        
        [SerializeField]
        private AnimationCurve _yCurve;
        
        [SerializeField]
        private AnimationCurve _zCurve;
        
        [SerializeField]
        private float _time;

        [SerializeField]
        private bool _canBeInverted;
        
        private bool _invertY;
        private Quaternion _defaultRotation;
        private float _timer;
        
        public void Activate(bool invertY)
        {
            _defaultRotation = _target.rotation;
            _invertY = invertY;
        }

        public bool Shake()
        {
            if (_timer > _time)
            {
                _timer = 0;
                _target.rotation = _defaultRotation;
                return false;
            }
            
            // The curves are sampled on normalized 0..1 time and scaled to degrees. For example,
            // with _time 0.5 and _timer 0.25 the curves are sampled at 0.5, and a curve value of 1
            // with amplitude 3 adds 3 degrees.
            float x = _xCurve.Evaluate(_timer / _time) * _amplitude;
            float y = _yCurve.Evaluate(_timer / _time) * _amplitude;
            float z = _zCurve.Evaluate(_timer / _time) * _amplitude;

            if (_invertY && _canBeInverted)
            {
                y = -y;
            }

            Vector3 rotation = _defaultRotation.eulerAngles;
            rotation.x += x;
            rotation.y += y;
            rotation.z += z;
            _target.rotation = Quaternion.Euler(rotation);

            // Unscaled time keeps the shake at its authored length even while game time is slowed
            // or frozen.
            _timer += Time.unscaledDeltaTime;
            return true;
        }
    }
}
