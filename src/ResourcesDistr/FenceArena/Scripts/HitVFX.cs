/*
 * A pooled hit flash whose materials and ProFlare flares fade out after a short hold and then
 * despawn it. Awake injects dependencies, caches a per-renderer material instance and the flares,
 * and hides the root. Show resets full opacity and flare scale and starts Hide, which runs DoHide.
 * DoHide waits, fades over _hideSpeed seconds and returns the object to the pool. While visible,
 * Update feeds unscaled time to the shaders.
 */
using System.Collections;
using PestelLib.ObjectsPool;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class HitVFX : BaseVFX, IPoolableObject
    {
        [Dependency] private PoolManager _poolManager;

        /// <summary>
        /// Chooses whether the fade counts unscaled or scaled time, so the effect can fade in real
        /// time during slow motion.
        /// </summary>
        [SerializeField] private bool _isUnscaledTime;

        [SerializeField]
        private float _hideSpeed = 0.5f;

        private Material[] _materials;
        private ProFlare[] _flares;

        private Coroutine _activeHideRoutine;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _flares = _root.GetComponentsInChildren<ProFlare>();
            Renderer[] renderers = _root.GetComponentsInChildren<Renderer>();
            _materials = new Material[renderers.Length];
            
            for (var i = 0; i < _materials.Length; i++)
            {
                // renderer.material gives each renderer its own material instance, so fading this
                // effect does not change other objects that share the asset.
                _materials[i] = renderers[i].material;
            }

            _root.SetActive(false);
        }

        /// <summary>
        /// Stops any fade in progress before restoring full opacity and flare scale 100. Calling
        /// Show again on a live effect therefore restarts it from full brightness.
        /// </summary>
        public override void Show()
        {
            _root.SetActive(true);
            if (_activeHideRoutine != null)
            {
                StopCoroutine(_activeHideRoutine);
            }

            foreach (var material in _materials)
            {
                material.SetFloat("_Transparency", 1.0f);
            }

            if (_flares != null)
            {
                for (int i = 0; i < _flares.Length; i++)
                {
                    _flares[i].GlobalScale = 100.0f;
                }
            }

            Hide();
        }

        public override void Hide()
        {
            if (_activeHideRoutine != null)
            {
                StopCoroutine(_activeHideRoutine);
            }
            _activeHideRoutine = StartCoroutine(DoHide());
        }

        /// <summary>
        /// Holds for 0.5 via CoroutineUtil.WaitForRealSeconds, then lowers _Transparency from 1
        /// toward 0 and flare scale from 100 toward 0 over _hideSpeed seconds. With _hideSpeed 0.5,
        /// a timer of 0.3 gives 0.6 and 60. Mathf.Lerp clamps the ratio, so a final negative timer
        /// still ends at 0. A _hideSpeed of 0 skips the loop and despawns at once.
        /// </summary>
        private IEnumerator DoHide()
        {
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
            float timer = _hideSpeed;

            while (timer > 0)
            {
                timer -= _isUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
                for (var i = 0; i < _materials.Length; i++)
                {
                    _materials[i].SetFloat("_Transparency", Mathf.Lerp(0.0f, 1.0f, timer / _hideSpeed));
                }

                if (_flares != null)
                {
                    for (int i = 0; i < _flares.Length; i++)
                    {
                        _flares[i].GlobalScale = Mathf.Lerp(0.0f, 100.0f, timer / _hideSpeed);
                    }
                }

                yield return null;
            }
            _poolManager.Despawn(gameObject);
        }

        private void Update()
        {
            if (!_root.activeSelf)
            {
                return;
            }
            for (var i = 0; i < _materials.Length; i++)
            {
                // Sends unscaled time divided by 20 to the shaders, e.g. 40 s becomes 2, so their
                // animation runs even while time is slowed.
                _materials[i].SetFloat("_UnscaledTime", Time.unscaledTime / 20f);
            }
        }

        public void OnPlacedInPool()
        {
        }

        public void OnSpawn()
        {
        }

        /// <summary>
        /// Stops a pending fade, so a despawned instance does not keep fading or despawn itself a
        /// second time.
        /// </summary>
        public void OnDespawn()
        {
            if (_activeHideRoutine != null)
            {
                StopCoroutine(_activeHideRoutine);
            }
        }
    }
}
