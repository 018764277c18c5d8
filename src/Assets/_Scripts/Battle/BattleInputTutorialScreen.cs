/*
 * Tutorial version of the three-button battle input. Tutorial steps turn highlights and buttons on
 * or off through the public setters, and player clicks pass through mode checks before they reach
 * the base class's action and movement events. Button availability is written into the inherited
 * view model's disabled flags. Pause clicks go first to whichever step has subscribed to
 * OnShowNotification.
 */
using System;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class BattleInputTutorialScreen : BattleInputStandardScreen
	{
		[Dependency] private GameBBMediator _gameMediator;

		// Highlights the tutorial puts on the button the player should press.
		[SerializeField] private GameObject _attackFocus;
		[SerializeField] private GameObject _specialFocus;
		[SerializeField] private GameObject _parryFocus;
		[SerializeField] private GameObject _moveForwardFocus;
		[SerializeField] private GameObject _moveBackwardFocus;

		/// <summary>
		/// Pause starts allowed; SetPauseEnabled(false) makes ClickPause do nothing.
		/// </summary>
		private bool _isPauseEnabled = true;

		// Raised when the player taps pause during a tutorial step: the step shows its notification again.
		public event Action OnShowNotification;

		public void FocusAttackButton(bool isFocus)
		{
			SetFocus(_attackFocus, isFocus);
		}

		public void FocusSpecialButton(bool isFocus)
		{
			SetFocus(_specialFocus, isFocus);
		}

		public void FocusParryButton(bool isFocus)
		{
			SetFocus(_parryFocus, isFocus);
		}

		public void FocusMoveForwardButton(bool isFocus)
		{
			SetFocus(_moveForwardFocus, isFocus);
		}

		public void FocusMoveBackwardButton(bool isFocus)
		{
			SetFocus(_moveBackwardFocus, isFocus);
		}

		/// <summary>
		/// The null check lets a screen leave any highlight unassigned in the inspector without the
		/// focus calls failing.
		/// </summary>
		private static void SetFocus(GameObject focus, bool isFocus)
		{
			if (focus != null)
			{
				focus.SetActive(isFocus);
			}
		}

		/// <summary>
		/// The view model stores the inverse, so passing true clears AttackActionDisabled; the
		/// special and parry setters work the same way.
		/// </summary>
		public void SetAttackButtonEnabled(bool isEnabled)
		{
			_viewModel.AttackActionDisabled = !isEnabled;
		}

		public void SetSpecialButtonEnabled(bool isEnabled)
		{
			_viewModel.SpecActionDisabled = !isEnabled;
		}

		public void SetParryButtonEnabled(bool isEnabled)
		{
			_viewModel.DefenceActionDisabled = !isEnabled;
		}

		public void SetMovementRestricted(bool isRestricted)
		{
			_viewModel.MoveRestricted = isRestricted;
		}

		public void SetPauseEnabled(bool isEnabled)
		{
			_isPauseEnabled = isEnabled;
		}

		// The pause button of the tutorial screen: while a step listens it shows the step's notification, else the pause menu.
		public void ClickPause()
		{
			if (!_isPauseEnabled)
			{
				return;
			}

			if (OnShowNotification != null)
			{
				OnShowNotification();
				return;
			}

			TogglePause();
		}

		private void SelectSlot(BattleActionSlot actionSlot)
		{
			// In these four modes the tutorial screen ignores every action click: nothing is
			// selected and no info is shown.
			if (_gameMediator.IsEventType(CampaignEventType.Sabre) ||
				_gameMediator.IsEventType(CampaignEventType.Tutorial_Uniqueness_Battle) ||
				_gameMediator.IsEventType(CampaignEventType.Tutorial_Belts_Battle) ||
				_gameMediator.IsEventType(CampaignEventType.Tutorial_Meata_Type_Battle))
			{
				return;
			}

			var action = Player.GetSlotAction(actionSlot);
			if (action != null)
			{
				var tutorialInfo = ContainerHolder.Container.Resolve<TutorialInfoDispatcher>();

				if (tutorialInfo != null)
				{
					// In this mode, picking the GoForAttack action does not select it. Instead,
					// info is shown for the action the player has in the ItsAttack action's slot,
					// under the key "tutorial_Tutorial_Meata_Battle_ItsAttack" built from the enum
					// names.
					if (_gameMediator.IsEventType(CampaignEventType.Tutorial_Meata_Battle))
					{
						if (action.Def.Type == BattleActionType.GoForAttack)
						{
							PestelLib.SharedLogic.Defs.BattleActionDef itsActiont = tutorialInfo.ActionsDatabase.GetActionByType(BattleActionType.ItsAttack);
							if (itsActiont != null)
							{
								var player = _gameMediator.Player;
								if (player != null)
								{
									tutorialInfo.ShowInfo(new TutorialData
									(
										player.GetSlotAction(itsActiont.Slot),
										"tutorial_" + CampaignEventType.Tutorial_Meata_Battle + "_" + BattleActionType.ItsAttack,
										true
									));
								}
							}

							return;
						}
					}
					else if (_gameMediator.IsEventType(CampaignEventType.Tutorial_ToArena))
					{
						// The arena tutorial is told about the click, and the action is still
						// selected below.
						if (tutorialInfo.Battle1X1Tutorial != null)
						{
							tutorialInfo.Battle1X1Tutorial.OnSelectSlot(actionSlot);
						}
					}
				}

				// SelectAction maps indices 0, 1 and 2 to Attack, Special and Defence, so this
				// cast relies on the enum values following that same order.
				SelectAction((int)actionSlot);
			}
		}

		public void ClickAction_1()
		{
			SelectSlot(BattleActionSlot.Attack);
		}

		public void ClickAction_2()
		{
			SelectSlot(BattleActionSlot.Special);
		}

		public void ClickAction_3()
		{
			SelectSlot(BattleActionSlot.Defence);
		}

		public void ClickForward(bool isOn)
		{
			// During the arena tutorial the arrows only show a hint message and never move the
			// fencer; the backward arrow below does the same.
			if (_gameMediator.IsEventType(CampaignEventType.Tutorial_ToArena))
			{
				BBMessageBoxScreen.Show("train_caption", "train_toarena_arrow");
				return;
			}

			SelectForward(isOn);
		}

		public void ClickBackward(bool isOn)
		{
			if (_gameMediator.IsEventType(CampaignEventType.Tutorial_ToArena))
			{
				BBMessageBoxScreen.Show("train_caption", "train_toarena_arrow");
				return;
			}

			SelectBackward(isOn);
		}
	}
}
