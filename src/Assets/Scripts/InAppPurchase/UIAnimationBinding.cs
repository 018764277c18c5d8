/*
 * Text binding that, when the typewriter effect is on, types each new value into the label with a
 * DOTween text tween instead of setting it at once.
 */
using DG.Tweening;
using UiData;
using UnityEngine;
using UnityEngine.UI;

namespace NData
{
	[AddComponentMenu("NData/Animated Text Binding")]
	internal class UiAnimatedTextBinding : UITextBinding
	{
		private Tweener _tweener;
	    
		protected override void ApplyNewValue(string newValue)
		{
			if (_typewriterEffect)
			{
				// A running tween is killed first, so two typings never overlap.
				if (_tweener != null)
				{
					_tweener.Kill();
				}
				_isApplying = true;
				// Color tags are stripped from the previous value before it is wrapped in a single
				// color tag and used as the label's starting text.
				string oldText = System.Text.RegularExpressions.Regex
					.Replace(GetValue(), "<\\s*color[^>]*>|<\\s*/\\s*color>", string.Empty);
				string hideText = string.Format("<color=#0000>{0}</color>", oldText);
				_uiLabelReceiver.text = hideText;
				// The duration scales with the old text's length: 5 characters with a 0.05 delay
				// take 0.25 s. SetUpdate(true) makes the tween ignore Unity's time scale.
				_tweener = _uiLabelReceiver.DOText(newValue, oldText.Length * _delay, true, ScrambleMode.None, null).OnComplete(Action);
				_tweener.SetUpdate(true);
				_tweener.SetEase(Ease.Linear);
			}
			else
			{
				DoApplyNewValue(newValue);
			}
		}

		private void Action()
		{
			_isApplying = false;
		}
	}
}
