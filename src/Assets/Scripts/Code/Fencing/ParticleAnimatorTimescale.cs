/*
 * Steps a sibling ParticleSystem by unscaled frame time, so it keeps playing when Time.timeScale
 * is slowed or zero. Play restarts the simulation, Stop clears all particles, and Start must run
 * before Play.
 */
using UnityEngine;

public class ParticleAnimatorTimescale : MonoBehaviour
{
    private bool _isPlaying;
    private ParticleSystem particle;

    private void Start()
    {
        particle = GetComponent<ParticleSystem>();
    }

    public void Play()
    {
        _isPlaying = true;
        particle.Simulate(Time.unscaledDeltaTime, true, true);
    }

    public void Stop()
    {
        _isPlaying = false;
        particle.Clear(true);
    }

    void Update()
    {
        if  (_isPlaying)
        {
            particle.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }
}
