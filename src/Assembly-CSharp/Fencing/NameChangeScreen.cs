using System;
using Fencing;
using PestelLib.Localization;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using S;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing {
	public class NameChangeScreen : MonoBehaviour {

		#region DI

		[Dependency]
		private CommandProcessor _commandProcessor;

		[Dependency]
		private Gui _gui;

		[Dependency]
		private LocalizationData _localization;

		#endregion

		#region statics


		private const int MAX_NAME_LENGTH = 30;
		#endregion

		#region bindings

		private NameChangeContext _viewModel;

		void Start() {
			ContainerHolder.Container.BuildUp(this);
			_viewModel = new NameChangeContext(this);
			GetComponent<UIRootContext>().SetContext(_viewModel);
		}

		[BindableMethod]
		public void Apply() {
			if (!string.IsNullOrEmpty(_viewModel.Name)) {
				_viewModel.Name = _viewModel.Name.Trim();
				_viewModel.Name = System.Text.RegularExpressions.Regex.Replace(_viewModel.Name, @"\s+", " ");
			}

			if (string.IsNullOrEmpty(_viewModel.Name)) {
				MessageBoxScreen.Show("choose_name_caption", "choose_name_description", "common_yes", null, () => { });
				return;
			}

			var invalidChars = string.Empty;
			for (var i = 0; i < _viewModel.Name.Length; i++) {
				var currentChar = _viewModel.Name[i];
				if (!char.IsLetterOrDigit(currentChar) && currentChar != '_'
				&&   !char.IsWhiteSpace(currentChar)) {

					// if not a punctuation symbol
					if ((!char.IsDigit(currentChar) && !char.IsPunctuation(currentChar))
					&&   (!char.IsSymbol(currentChar) && !char.IsWhiteSpace(currentChar)))
					{
						currentChar = '?';
					}

					invalidChars += currentChar;
				}
			}

			if (invalidChars != string.Empty) {
				MessageBoxScreen.Show("common_warning", string.Format(_localization.Get("choose_name_explicit_symbol"), invalidChars),
					"common_yes", null, () => { });
				return;
			}


			if (BadWordsFilter.IsBadWord(_viewModel.Name)) {
				MessageBoxScreen.Show("common_warning", "choose_name_explicit_lyrics", "common_yes", null, () => { });
				return;
			}
				
			if (_viewModel.Name.Length > MAX_NAME_LENGTH) {
				var cut = _viewModel.Name.Substring(0, MAX_NAME_LENGTH);
				MessageBoxScreen.Show("common_warning", string.Format(_localization.Get("choose_name_max_length"), MAX_NAME_LENGTH, cut), "common_yes", "common_cancel", () => {
					_viewModel.Name = cut;
					Apply();
				}, () => {}, null, "CoachQuestionScreen");
				return;
			}

			_commandProcessor.ExecuteCommand(new CommandRegistration() { Name = _viewModel.Name });
			Close();
		}

		[BindableMethod]
		public void Close() {
			_gui.Close(gameObject);
		}

		#endregion
	}
}
