/*
 * Animates a slider toward the bound value clamped to 0..1 at a fixed rate. It writes true to an
 * optional bool property when an animated move arrives and false when the bar is reset.
 * UIAnimatedSliderOnFilled reads TargetValue and Value from this class.
 */
using PestelLib.Localization;
using UiData;
using UnityEngine.UI;
using UnityDI;
using UnityEngine;

public class UIAnimatedSliderBinding : UISliderBinding
{
	[SerializeField]
	public float Speed = 0.3f;

	[SerializeField]
	public string IsTargetValueReachedPath;

	[SerializeField]
	public bool InstantReset;
	public int ResetValue;
	
	private float targetValue;
	private bool _isFirstValueSet;
	private Property<bool> _isTargetValueReachedProperty;

	public float TargetValue => targetValue;

	public float Value => _UiSliderReceiver.value;

	protected override void Bind()
	{
		base.Bind();
		var context = GetContext(IsTargetValueReachedPath);
		_isTargetValueReachedProperty = context.FindProperty<bool>(IsTargetValueReachedPath, this);
	}

	/// <summary>
	/// The first value places the bar directly, without animating. A new value equal to ResetValue
	/// first drops the bar to 0, and Update then animates it to the clamped target.
	/// </summary>
	protected override void SetValue(double val)
	{
		if (!_isFirstValueSet)
		{
			_isFirstValueSet = true;
			if (_UiSliderReceiver != null)
			{
				_UiSliderReceiver.value = (float) val;
				SetTargetValueReachedBool(false);
			}
		}

		if (!Mathf.Approximately((float) val, targetValue) && Mathf.Approximately((float) val, ResetValue) &&_UiSliderReceiver != null)
		{
			_UiSliderReceiver.value = 0;
			SetTargetValueReachedBool(false);
		}

		// Clamping means a value of 1.5 fills the bar only to 1.
		targetValue = Mathf.Clamp01((float) val);
	}

	private void Update()
	{
		if (_UiSliderReceiver != null && !Mathf.Approximately(_UiSliderReceiver.value, targetValue))
		{
			if (_UiSliderReceiver.value < targetValue)
			{
				// Speed is bar fraction per second: 0.3 fills an empty bar in about 3.3 s.
				_UiSliderReceiver.value += Speed * Time.deltaTime;
				if (_UiSliderReceiver.value >= targetValue)
				{
					_UiSliderReceiver.value = targetValue;
					SetTargetValueReachedBool(true);
				}
			}
			else
			{
				if (InstantReset)
				{
					// The instant drop does not set the reached flag.
					_UiSliderReceiver.value = targetValue;
				}
				else
				{
					_UiSliderReceiver.value -= Speed * Time.deltaTime;
					if (_UiSliderReceiver.value <= targetValue)
					{
						_UiSliderReceiver.value = targetValue;
						SetTargetValueReachedBool(true);
					}
				}
			}
		}
	}

	private void SetTargetValueReachedBool(bool isReached)
	{
		if (_isTargetValueReachedProperty != null)
		{
			_isTargetValueReachedProperty.SetValue(isReached);
		}
	}
}
