/*
 * Plays a one-shot blink by ramping a "_BlinkTime" shader value toward 1 on the listed renderers
 * while an effect object is shown; 1 is the resting value set in Awake.
 */
using UnityEngine;

public class MaterialBlinkController : MonoBehaviour
{
    [SerializeField] private Renderer[] _renderers;
    [SerializeField] private GameObject _effectRoot;

    [SerializeField] private float _speed = 1f;

    private MaterialPropertyBlock _materialPropertyBlock;
    private bool _isBlinking = false;
    private float _time = 0f;
    private static readonly int _blinkTimePropertyID = Shader.PropertyToID("_BlinkTime");

    private void Awake()
    {
        _effectRoot.SetActive(false);
        _materialPropertyBlock = new MaterialPropertyBlock();
        SetTime(1f);
    }

    private void Update()
    {
        if (!_isBlinking)
            return;

        // With _speed 2 the ramp takes 0.5 s. Reaching 1 stops the blink and hides the effect
        // root. StartBlink during a blink just continues the ramp.
        _time += Time.deltaTime * _speed;
        _time = Mathf.Clamp01(_time);
        SetTime(_time);

        if (_time == 1)
        {
            _time = 0f;
            _isBlinking = false;
            _effectRoot.SetActive(false);
        }
    }

    private void SetTime(float time)
    {
        foreach(var renderer in _renderers)
        {
            renderer.GetPropertyBlock(_materialPropertyBlock);
            _materialPropertyBlock.SetFloat(_blinkTimePropertyID, time);
            renderer.SetPropertyBlock(_materialPropertyBlock);
        }
    }

    public void StartBlink()
    {
        _isBlinking = true;
        _effectRoot.SetActive(true);
    }
}
