/*
 * Character selection screen. In Awake it fills its context with a male and a female entry and
 * marks the one matching the player's gender as active and selected. It then binds the context and
 * follows later gender changes through Player.OnChangeCharacter. The page buttons move the
 * selection one entry at a time and stop at either end.
 */
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;

namespace Fencing
{
	public class ChangeCharacterScreen : MonoBehaviour
	{
		[Dependency] private Gui _Gui;
		[Dependency("Player")] private Player _player;

		private ChangeCharacterContext _viewModel;
		[Dependency] private LocalizationData _localization;

		public  ChangeCharacterScreen()
		{

		}

		void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			_viewModel = new ChangeCharacterContext(this);
			// The Activated values given here are overwritten right away by
			// UpdateSelectedCharacter. Each entry uses the same localization key for its name and
			// description.
			_viewModel.Objects.Add(new ObjectContext { Name = _localization.Get("reg_male"), Description = _localization.Get("reg_male"), Model = "sportsman_01_body", Activated = true, Id = S.PlayerChar.Male });
			_viewModel.Objects.Add(new ObjectContext { Name = _localization.Get("reg_female"),  Description = _localization.Get("reg_female"), Model = "sportsmans_girlfriend", Activated = false, Id = S.PlayerChar.Female });

			// The sync runs before the context is attached, so the first bind already shows the
			// player's current gender.
			UpdateSelectedCharacter();
			
			GetComponent<UiData.UIRootContext>().SetContext(_viewModel);

			// This subscription is removed in OnDestroy, so the player does not keep calling a
			// destroyed screen.
			_player.OnChangeCharacter += UpdateSelectedCharacter;
		}

		void OnDestroy()
		{
			_player.OnChangeCharacter -= UpdateSelectedCharacter;
		}

		private void UpdateSelectedCharacter()
		{
			for (int i = 0; i < _viewModel.Objects.Count; i++)
			{
				var item = _viewModel.Objects.GetItem(i);
				// An entry is active only when its Id equals the player's gender, and the matching
				// entry is also made the collection's selection.
				item.Activated = (_player.GetGender() == item.Id);
				if (item.Activated)
				{
					_viewModel.Objects.SelectItem(i);
				}
			}
		}

		[BindableMethod]
		public void GoBack()
		{
			_Gui.Show<MainMenuScreen>(GuiScreenType.Fullscreen);
		}

		[BindableMethod]
		public void NextPage()
		{
			// The index is clamped to the last entry. With two entries, Next on index 1 stays at
			// 1, and with no selection (-1) it moves to 0.
			var id = Mathf.Min(_viewModel.Objects.SelectedIndex + 1, _viewModel.Objects.Count - 1);
			_viewModel.Objects.SelectItem(id);
		}
		
		[BindableMethod]
		public void PrevPage()
		{
			// The index is clamped at 0, so Prev on the first entry leaves the selection where it
			// is.
			var id = Mathf.Max(_viewModel.Objects.SelectedIndex - 1, 0);
			_viewModel.Objects.SelectItem(id);
		}
	}
}
