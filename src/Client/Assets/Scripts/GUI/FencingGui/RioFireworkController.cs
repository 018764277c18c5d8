/*
 * Firework effect. While enabled, it runs an endless loop: it starts the emitters one by one,
 * waits for the last one plus a pause, fires them all together, then waits a random interval.
 * Separately, every frame it plays a sound when the main emitter's particle count changes.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Fencing
{
    public class RioFireworkController : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _mainFirework;
        [SerializeField] private ParticleSystem[] _fireworks;
        int _lastFrameParticles;

        [SerializeField] private float _delayBetweenEmittersOnStart = 0.5f;
        [SerializeField] private float _timePauseBeforeLast = 0.7f;
        [SerializeField] private float _minTimeBetweenLoops = 2f;
        [SerializeField] private float _maxTimeBetweenLoops = 3f;

        private void OnEnable()
        {
            // Every enable starts a new loop.
            StartCoroutine(DoFirework());
        }

        IEnumerator DoFirework()
        {
            while (true)
            {
                // The emitters start one after another. With 3 emitters and the default 0.5 s
                // delay, the last one starts 1.5 s after the first.
                for (var i = 0; i < _fireworks.Length; i++)
                {
                    _fireworks[i].Play();
                    yield return new WaitForSeconds(_delayBetweenEmittersOnStart);
                }
                
                // The array needs at least one emitter, otherwise the index -1 throws. The wait
                // uses the last emitter's duration plus _timePauseBeforeLast.
                yield return new WaitForSeconds(_fireworks[_fireworks.Length-1].duration + _timePauseBeforeLast);

                for (var i = 0; i < _fireworks.Length; i++)
                {
                    _fireworks[i].Play();
                }
                
                // The float overload of Random.Range is used, so with the defaults each pause
                // falls between 2 and 3 seconds.
                yield return new WaitForSeconds(Random.Range(_minTimeBetweenLoops, _maxTimeBetweenLoops));
            }
        }

        private void Update()
        {
            //if there is difference between last frame and current frame - particles are emitted
            //play sound
            if (_lastFrameParticles != _mainFirework.particleCount) {
                MasterAudio.PlaySound("Fireworks");
                _lastFrameParticles = _mainFirework.particleCount;
            }
        }
    }
}
