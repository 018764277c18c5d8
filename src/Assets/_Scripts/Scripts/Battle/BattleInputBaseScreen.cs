/*
 * Base for the battle input screens. It injects dependencies and gives each screen its own
 * BattleInputContext view model on a UIRootContext added at Awake. Subclass clicks become the
 * IPlayerInput events ActionSelected, OnForwardPressed and OnBackwardPressed. It also opens and
 * closes the pause dialog and switches all custom buttons through the shared button manager.
 */
using System;
using System.Collections;
using PestelLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
	public abstract class BattleInputBaseScreen : MonoBehaviour, IPlayerInput
	{
		[SerializeField]
		protected UiData.UIRootContext RootContext;

		[Dependency("Player")]
		protected Player Player;
		[Dependency] private GamePause _gamePause;
		[Dependency] private Gui _guiManager;
		[Dependency] private GameBBMediator _gameBbMediator;
		[Dependency] private CustomButtonManager _buttonManager;


		public Image[] _actions;

		protected BattleInputContext _viewModel;

		/// <summary>
		/// Read when the pause dialog opens; reset to true whenever the screen is disabled.
		/// </summary>
		public bool IsExitEnabled = true;

		public bool TweenIgnoreTimeScaleOnPause = true;

		protected virtual void Awake()
		{
			ContainerHolder.Container.BuildUp(this);

			_viewModel = new BattleInputContext();

			gameObject.AddComponent<UiData.UIRootContext>().SetContext(_viewModel);
		}

		protected virtual void OnEnable()
		{
			UpdateInput();
		}

		protected virtual void OnDestroy()
		{
		}

		private void OnDisable()
		{
			IsExitEnabled = true;
		}

		public virtual void UpdateInput()
		{

		}

		public void SetEnabled(bool isEnabled)
		{
			// Each image must carry both a CustomButton and a Button. The graphic is tinted with
			// the button's normal or disabled colour to match.
			for (int i = 0; i < _actions.Length; i++)
			{
				_actions[i].GetComponent<CustomButton>().enabled = isEnabled;
				Button button = _actions[i].GetComponent<Button>();
				button.targetGraphic.color = isEnabled ? button.colors.normalColor : button.colors.disabledColor;
			}
		}

		protected void SelectAction(int actionIndex)
		{
			// Clicks are dropped when nobody listens or while the game is paused, and indices
			// outside 0 to 2 select nothing.
			if (ActionSelected == null)
				return;

			if (_gamePause.IsPaused)
				return;

			switch (actionIndex)
			{
				case 0:
					ActionSelected(S.BattleActionSlot.Attack);
					break;
				case 1:
					ActionSelected(S.BattleActionSlot.Special);
					break;
				case 2:
					ActionSelected(S.BattleActionSlot.Defence);
					break;
			}
		}

		protected void SelectBackward(bool isOn)
		{
			if (OnBackwardPressed != null)
				OnBackwardPressed(isOn);
		}

		protected void SelectForward(bool isOn)
		{
			if (OnForwardPressed != null)
				OnForwardPressed(isOn);
		}

		public event Action<S.BattleActionSlot> ActionSelected;

		public event Action<bool> OnBackwardPressed;
		public event Action<bool> OnForwardPressed;

		public event Action OnResetMovement;

		public void TogglePause()
		{
			// A toggle is refused while some other dialog is on top; only the pause dialog itself
			// may be showing.
			if (_guiManager.AnyVisibleDialog &&
				!(_guiManager.TopDialog is GamePauseScreen))
			{
				return;
			}

			_gamePause.TogglePause();

			if (_gamePause.IsPaused)
			{
				var gamePauseScreen = _guiManager.Show<GamePauseScreen>(GuiScreenType.ModalDialog);
				gamePauseScreen.SetExitEnabled(IsExitEnabled);

				// Outside Arena and Arena_Team, the pause dialog also gets a hint whose key is
				// "tutorial_temp_" plus the event type name, for example
				// "tutorial_temp_TutorialJab".
				if (_gameBbMediator.CurrentLevel.Def.EventType != S.CampaignEventType.Arena &&
					_gameBbMediator.CurrentLevel.Def.EventType != S.CampaignEventType.Arena_Team)
				{
					gamePauseScreen.Init("tutorial_temp_in_fight_caption", "tutorial_temp_" + _gameBbMediator.CurrentLevel.Def.EventType);
				}
			}
			else
			{
				_guiManager.Hide<GamePauseScreen>();
			}
		}


		public void EnableEverythingDelayed(float time)
		{
			StartCoroutine(SetEnableDelayedIEnumerator(time));
		}

		private IEnumerator SetEnableDelayedIEnumerator(float time)
		{
			// WaitForSeconds counts scaled time, and the coroutine stops if this object is
			// disabled first.
			yield return new WaitForSeconds(time);
			EnableEverything();
			yield break;
		}

		public void DisableEverything()
		{
			// This flag lives on the shared button manager, so it affects every custom button that
			// manager controls, not just this screen.
			_buttonManager.IsEnabled = false;
		}

		public void EnableEverything()
		{
			_buttonManager.IsEnabled = true;
		}
	}
}
