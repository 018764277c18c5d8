/*
 * Tweens the object's local scale to a switched or default scale when the bound bool changes. A
 * bool property can gate the animation, and a float property can set the tween's time scale.
 * Listeners get a start state before the tween plays and an end state from its completion
 * callback. An ExpectedSizeBeh on the same object, if present, is told the final scale as the
 * tween begins.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UiData;
using UnityEngine;

namespace NData
{
	public class UIAnimatedScaleBinding : UIBooleanBinding
	{
		[SerializeField]
		private Vector3 _defaultScale;

		[SerializeField]
		private Vector3 _switchedScale;

		[SerializeField]
		private float _duration;

		[SerializeField]
		private string _animatedPath;

		[SerializeField]
		private Ease _ease;

		[SerializeField]
		private bool _useAnimatedProperty = true;

		[SerializeField]
		private bool _useTimeScale;

		[SerializeField]
		private string _timeScalePath;

		private Property<float> _timeScaleProperty;
		private Property<bool> _animatedProperty;
		/// <summary>
		/// Only the latest tween is kept, so a time-scale change reaches only that one.
		/// </summary>
		private Tweener _tweener;

		private ExpectedSizeBeh _expectedSizeBeh;

		protected override void Unbind()
		{
			base.Unbind();

			if (_timeScaleProperty != null)
			{
				_timeScaleProperty.OnChange -= TimeScalePropertyOnOnChange;
			}
		}

		public override void Awake()
		{
			base.Awake();
			_expectedSizeBeh = GetComponent<ExpectedSizeBeh>();
		}

		protected override void Bind()
		{
			var animContext = GetContext(_animatedPath);

			if (animContext != null)
			{
				_animatedProperty = animContext.FindProperty<bool>(_animatedPath, this);
			}
			
			var timeContext = GetContext(_timeScalePath);

			if (timeContext != null)
			{
				_timeScaleProperty = timeContext.FindProperty<float>(_timeScalePath, this);
			}

			if (_timeScaleProperty != null)
			{
				_timeScaleProperty.OnChange += TimeScalePropertyOnOnChange;
			}
			base.Bind();
		}

		private void TimeScalePropertyOnOnChange()
		{
			if (_tweener != null && _useTimeScale)
			{
				_tweener.timeScale = _timeScaleProperty.GetValue();
			}
		}

		protected override void ApplyNewValue(bool newValue)
		{
			// With gating on but no resolved gate property, this returns without animating and
			// also skips CheckListItem.
			if (_animatedProperty == null && _useAnimatedProperty)
			{
				return;
			}
			if (!_useAnimatedProperty || (_useAnimatedProperty && _animatedProperty.GetValue()))
			{
				var newScale = newValue ? _switchedScale : _defaultScale;
				var endState = newValue ? AnimScaleState.IncreaseEnd : AnimScaleState.DecreaseEnd;
				var startState = newValue ? AnimScaleState.IncreaseStart : AnimScaleState.DecreaseStart;
				OnChangeState(startState);
				_tweener = transform.DOScale(newScale, _duration).SetEase(_ease).Pause();
				_tweener.OnComplete(() => OnChangeState(endState));

				if (_useTimeScale && _tweener != null && _timeScaleProperty != null)
				{
					_tweener.timeScale = _timeScaleProperty.GetValue();
				}
				
				if (_expectedSizeBeh != null)
				{
					// Set before the tween plays, so it holds the final scale while the transform
					// is still moving.
					_expectedSizeBeh.ExpectedLocalScale = newScale;
				}
				
				_tweener.Play();
			}
			CheckListItem();
		}

		public override IList<string> ReferencedPaths
		{
			get
			{
				var value = base.ReferencedPaths;
				value.Add(_animatedPath);
				value.Add(_timeScalePath);
				return value;
			}
		}

		public event Action<AnimScaleState> EventChangeState;

		protected virtual void OnChangeState(AnimScaleState obj)
		{
			if (EventChangeState == null)
			{
				return;
			}
			EventChangeState(obj);
		}

		public enum AnimScaleState
		{
			DecreaseStart,
			DecreaseEnd,
			IncreaseStart,
			IncreaseEnd
		}
	}
}
