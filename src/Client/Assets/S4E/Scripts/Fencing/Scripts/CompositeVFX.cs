/*
 * A pooled effect that plays its particle system and an optional 3D sound together and returns
 * itself to the pool after _timeToShow seconds. Play can be called again on a live instance, which
 * restarts the despawn timer.
 */
using DarkTonic.MasterAudio;
using PestelLib.ObjectsPool;
using System.Collections;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class CompositeVFX : MonoBehaviour
    {
        [Dependency]
        private PoolManager _poolManager;

        [SerializeField]
        private float _timeToShow = 1.0f;

        [SerializeField]
        private string _audio;

        [SerializeField]
        private ParticleSystem _particles;

        private Coroutine _hideCoroutine;

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        public void Play()
        {
            if (_particles != null)
            {
                // Passing true also plays particle systems on child objects.
                _particles.Play(true);
            }

            // An empty or null audio name means the effect is silent.
            if (!string.IsNullOrEmpty(_audio))
            {
                MasterAudio.PlaySound3DAtVector3AndForget(_audio, transform.position);
            }

            // Stopping the previous hide coroutine means a replay extends the lifetime rather than
            // being despawned early by the older timer.
            if (_hideCoroutine != null)
            {
                StopCoroutine(_hideCoroutine);
            }

            _hideCoroutine = StartCoroutine(Hide());
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so slow motion keeps the effect on screen longer.
        /// </summary>
        private IEnumerator Hide()
        {
            yield return new WaitForSeconds(_timeToShow);
            _poolManager.Despawn(gameObject);
        }
    }
}
