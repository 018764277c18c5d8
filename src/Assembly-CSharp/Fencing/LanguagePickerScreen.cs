using Fencing;
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.UI;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing {
	public class LanguagePickerScreen : MonoBehaviour {
		#region DI
		[Dependency]
		private Definitions _definitions;

		[Dependency]
		private Gui _gui;

		[Dependency]
		private LocalizationData _localizationData;
		#endregion

		#region bindings

		private LanguagePickerContext _viewModel;
		private LanguageContext _currentLanguage;

		void Start() {
			ContainerHolder.Container.BuildUp(this);
			_viewModel = new LanguagePickerContext(this);
			GetComponent<UIRootContext>().SetContext(_viewModel);
			foreach (var locale in _definitions.Locales) {
				var languageContext = new LanguageContext() {
					Id = locale.Id,
					Locale = locale.Locale,
					Name = locale.Name
				};
				_viewModel.Languages.Add(languageContext);
			}
			for (int i = 0; i < _viewModel.Languages.Count; i++) {
				var language = _viewModel.Languages.GetItem(i);
				if (language.Locale == _localizationData.CurrentLocale)
					_viewModel.Languages.SelectItem(i);
			}
		}

		[BindableMethod]
		public void Apply() {
			_currentLanguage = _viewModel.Languages.SelectedItem;
			_localizationData.CurrentLocale = _currentLanguage.Locale;
			PlayerPrefs.SetString("CurrentLocale", _currentLanguage.Locale);
			Close();
		}

		[BindableMethod]
		public void Close() {
			_gui.Close(gameObject);
		}
		#endregion
	}
}
