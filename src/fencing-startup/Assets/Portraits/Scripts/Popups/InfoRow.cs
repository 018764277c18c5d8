/*
 * One labelled row in a popup. Text formats values through a serialized format string, and
 * ApplyColor tints whichever of the image, text and extra graphic are assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using Text = UnityEngine.UI.Text;

namespace Fencing.Popups
{
	public class InfoRow : MonoBehaviour
	{
		private const string BaseTextFormat = "{0}";
		
		[Space]
		[SerializeField] private Image _image;
		[SerializeField] private Text _text;
		[SerializeField] private Graphic _additionalAplyingControl;

		private Color _currentColor;

		[Dependency]
		private PestelLib.Localization.LocalizationData _localization;

		[Space]
		[SerializeField] private string _textFormat = BaseTextFormat;
		
		public string Text
		{
			get { return _text.text; }
			// The getter returns the formatted text, not the value that was set. For example, with
			// format "+{0}%", setting "5" reads back "+5%".
			set { _text.text = string.Format(_textFormat, value);}
		}

		public void ApplyColor(Color color)
		{
			if (!ReferenceEquals(_image, null))
			{
				_image.color = color;
			}

			if (!ReferenceEquals(_text, null))
			{
				_text.color = color;
			}

			if (!ReferenceEquals(_additionalAplyingControl, null))
			{
				_additionalAplyingControl.color = color;
			}
		}

		public void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
		}
	}
}
