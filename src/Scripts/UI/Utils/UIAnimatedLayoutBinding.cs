/*
 * Tweens a LayoutElement's preferred width and height between a default and a switched size when
 * the bound bool changes. A second bool property can gate whether any animation runs, and a float
 * property can set the tween time scale. Both tweens are created paused, given their completion
 * callback and time scale, and then played. Listeners get a start state at once and an end state
 * when no listed tween is still running.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UiData;
using UnityEngine;
using UnityEngine.UI;

namespace NData
{
	public class UIAnimatedLayoutBinding : UIBooleanBinding
	{
		[SerializeField]
		private float _defaultPrefferedWidth;

		[SerializeField]
		private float _defaultPrefferedHeight;

		[SerializeField]
		private float _switchedPrefferedWidth;

		[SerializeField]
		private float _switchedPrefferedHeight;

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

		[SerializeField]
		private LayoutElement _layoutElement;

		private Property<float> _timeScaleProperty;

		private Property<bool> _animatedProperty;

		/// <summary>
		/// Holds the tweens of every change since the list was last emptied; ApplyNewValue
		/// configures and plays the whole list, not only the two it adds.
		/// </summary>
		private List<Tweener> _tweeners = new List<Tweener>();

		protected override void Unbind()
		{
			base.Unbind();

			if (_timeScaleProperty != null)
			{
				_timeScaleProperty.OnChange -= TimeScalePropertyOnOnChange;
			}
		}

		protected override void Bind()
		{
			var animContext = GetContext(_animatedPath);

			if (animContext != null)
			{
				_animatedProperty = animContext.FindProperty<bool>(_animatedPath, this);
			}

			// An empty or unmatched path leaves its property null.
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

		/// <summary>
		/// Pushes a new time scale into the running tweens, but only when _useTimeScale is set.
		/// </summary>
		private void TimeScalePropertyOnOnChange()
		{
			if (_tweeners.Count > 0 && _useTimeScale)
			{
				for (int i = 0; i < _tweeners.Count; i++)
				{
					_tweeners[i].timeScale = _timeScaleProperty.GetValue();
				}
			}
		}

		/// <summary>
		/// True animates to the switched size with Increase states, and false animates to the
		/// default size with Decrease states. When the gate is closed, no tween starts and the size
		/// stays as it is, but CheckListItem still runs.
		/// </summary>
		protected override void ApplyNewValue(bool newValue)
		{
			if (!_useAnimatedProperty || (_useAnimatedProperty && _animatedProperty.GetValue()))
			{
				var newHeight = newValue ? _switchedPrefferedHeight : _defaultPrefferedHeight;
				var newWidth = newValue ? _switchedPrefferedWidth : _defaultPrefferedWidth;
				var endState = newValue ? AnimScaleState.IncreaseEnd : AnimScaleState.DecreaseEnd;
				var startState = newValue ? AnimScaleState.IncreaseStart : AnimScaleState.DecreaseStart;
				OnChangeState(startState);
				_tweeners.Add(DOTween.To(() => _layoutElement.preferredHeight, x => _layoutElement.preferredHeight = x, newHeight, _duration)
				              .SetEase(_ease).Pause());
				_tweeners.Add(DOTween.To(() => _layoutElement.preferredWidth, x => _layoutElement.preferredWidth = x, newWidth, _duration)
				              .SetEase(_ease).Pause());
				// The tweens were paused on creation, so the callback and time scale are in place
				// before they make any progress.
				for (int i = 0; i < _tweeners.Count; i++)
				{
					_tweeners[i].OnComplete(() => OnTweenerComplete(endState));
					if (_useTimeScale)
					{
						_tweeners[i].timeScale = _timeScaleProperty.GetValue();
					}
				}
				for (int i = 0; i < _tweeners.Count; i++)
				{
					_tweeners[i].Play();
				}
			}
			CheckListItem();
		}

		/// <summary>
		/// Adds the gate and time-scale paths to the paths reported by the base binding.
		/// </summary>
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

		/// <summary>
		/// Called by each tween as it completes. It returns while any tween in the list is
		/// unfinished, then empties the list and raises the end state.
		/// </summary>
		private void OnTweenerComplete(AnimScaleState endState)
		{
			if (_tweeners.Exists(tweener => !tweener.IsComplete()))
			{
				return;
			}
			_tweeners.Clear();
			OnChangeState(endState);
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
