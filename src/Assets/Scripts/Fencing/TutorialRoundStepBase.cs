/*
 * Runs one step of a tutorial round. The owner configures the step through its Set and Setup
 * methods, then calls Prepare with a completion callback, and then Activate. Subclasses receive
 * battle events through the virtual hooks and raise CurrentRepeats. The CurrentRepeats setter
 * refreshes the HUD objective, reports progress and calls OnComplete once the target count is
 * reached. Notifications queued with SetupNotification are shown one at a time as coach message
 * boxes, and Unity time can be frozen while they are open. SetupInputScreen must come before
 * Activate, because Activate, the restriction helpers and Dispose all write to InputScreen.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using PestelLib.Localization;
using PestelLib.Utils;
using PestelLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using PestelLib.SharedLogic;
using Object = UnityEngine.Object;

namespace Fencing
{
	public abstract class TutorialRoundStepBase : IDisposable
	{
		[Dependency]
		private GameBBMediator _gameBbMediator;
		[Dependency]
		private IFencingStats _fencingStats;
		[Dependency]
		private SharedLogicCore _sharedLogicCore;

		/// <summary>
		/// Set only by SetupInputScreen. Activate and the restriction helpers dereference it
		/// without a null check.
		/// </summary>
		protected BattleInputTutorialScreen InputScreen;
		protected readonly int RepeatsToComplete;
		protected Action OnComplete;
		protected Action<int> OnRepeatsChanged;
		protected readonly S.BattleActionSlot[] AllowedSlots;

		protected TutorialRoundBase _owner;

		private readonly bool _isMovementRestricted;
		private bool _isCameraOnPlayer;
		private bool _isAiEnabled;
		private bool _isAiVisible = true;
		private string _aiPreset;
		private bool _isFreezeTimeOnNotification;
		protected float _timeToForceKeepNotification;
		private bool _showNotificationOnPrepare;
		private float _notificationDelay;

		/// <summary>
		/// A value of -1 means "not set". Prepare applies these values only when they are zero or
		/// more, for example after SetFocusValue(0.5f).
		/// </summary>
		protected float _initialFocusValue = -1;
		protected float _initialAIFocusValue = -1;

		/// <summary>
		/// Starts enabled. The constructor turns it off while the owner is a
		/// TutorialActionRoundBase whose round is being played for the first time.
		/// </summary>
		private bool _isExitFromBattleEnabled = true;
		/// <summary>
		/// The constructor overrides this initializer to false, so AI focus stays off unless
		/// SetAIFocus(true) is called before Prepare.
		/// </summary>
		private bool _isAIFocusOn = true;
		private bool _tweenIgnoreTimeScaleOnPause = true;

		private int _currentRepeats;
		private Timer _currentTimer;

		/// <summary>
		/// Caption and description pairs, shown in insertion order by ShowNotification.
		/// </summary>
		private readonly List<Tuple<string, string>> _notificationsList = new List<Tuple<string, string>>();

		[Dependency]
		protected Gui Gui;
		[Dependency]
		protected LocalizationData Localization;
		[Dependency]
		protected GameBBMediator GameMediator;
		[Dependency]
		protected GamePause GamePause;
		[Dependency("Opponent")]
		protected AISportsman Opponent;
		[Dependency("Player")]
		protected Player Player;
		[Dependency]
		private EventSystem _eventSystem;

		[Dependency]
		private UpdateProvider _updateProvider;

		private string _objectiveText;

		protected TutorialRoundStepBase(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted)
		{
			// Injects the [Dependency] fields, including the Opponent and Player instances
			// resolved by name, before the constructor or any later method reads them.
			ContainerHolder.Container.BuildUp(this);

			_owner = owner;
			RepeatsToComplete = repeatsToComplete;
			AllowedSlots = allowedSlots;
			_isMovementRestricted = isMovementRestricted;
			_isAIFocusOn = false;

			var actionRoundBase = owner as TutorialActionRoundBase;
			if (actionRoundBase != null)
			{
				_isExitFromBattleEnabled = !actionRoundBase.IsPlayedFirstTime();
			}
		}

		protected int CurrentRepeats
		{
			get { return _currentRepeats; }
			// Updates the objective first, so the HUD already shows the new count when the
			// progress callback and completion run. Completion fires on every assignment at or
			// above the target: with RepeatsToComplete 1, assigning 1 and then 2 calls OnComplete
			// twice. Prepare must have stored OnComplete before any increment.
			set
			{
				_currentRepeats = value;
				UpdateObjective();
				if (OnRepeatsChanged != null)
				{
					OnRepeatsChanged(_currentRepeats);
				}

				if (_currentRepeats >= RepeatsToComplete)
				{
					OnComplete();
				}
			}
		}

		public bool ContinueToNextRound { get; protected set; }

		public bool IsRoundEnding { get; private set; }

		public void SetRoundEnding()
		{
			IsRoundEnding = true;
		}

		public void SetFreezeTimeOnNotification()
		{
			_isFreezeTimeOnNotification = true;
		}

		public void SetupInputScreen(BattleInputTutorialScreen screen)
		{
			InputScreen = screen;
		}

		public void SetupObjective(string objective)
		{
			_objectiveText = objective;
		}

		public void SetupNotification(string caption, string description)
		{
			_notificationsList.Add(new Tuple<string, string>(caption, description));
		}

		public void SetExitFromBattleEnabled(bool isEnabled)
		{
			_isExitFromBattleEnabled = isEnabled;
		}

		/// <summary>
		/// Applies the configured visibility, camera, focus and notification settings to the scene
		/// before Activate runs.
		/// </summary>
		public virtual void Prepare(Action onComplete, Action<int> onRepeatsChanged = null)
		{
			OnComplete = onComplete;
			OnRepeatsChanged = onRepeatsChanged;

			// Prepare only hides the opponent; OnResetSportsmans makes it visible again.
			if (!_isAiVisible)
			{
				Opponent.BodyConstructor.SetEnabled(_isAiVisible);
			}
			Player.BodyConstructor.AnimatorAligner.IgnoreOpponent = !_isAiVisible;

			if (_isCameraOnPlayer)
			{
				_owner.BattleCamera.SetFollowTarget(Player.transform);
			}

			if (_initialFocusValue >= 0)
			{
				Player.SportsmanFocus.SetFocusValue(_initialFocusValue);
			}

			if (_initialAIFocusValue >= 0)
			{
				Opponent.SportsmanFocus.SetFocusValue(_initialAIFocusValue);
			}

			Opponent.IsFocusOn = _isAIFocusOn;
			Player.IsFocusOn = true;

			if (_showNotificationOnPrepare)
			{
				ShowNotification();
			}

			if (_notificationDelay > 0)
			{
				ShowNotificationWithDelay(_notificationDelay);
				// Cleared after scheduling, so a second Prepare on this step does not schedule the
				// delayed notification again.
				_notificationDelay = 0;
			}
		}

		/// <summary>
		/// Re-applies opponent visibility after the sportsmen are reset, and returns the camera to
		/// its default target unless the step pinned it to the player.
		/// </summary>
		public void OnResetSportsmans()
		{
			Opponent.BodyConstructor.SetEnabled(_isAiVisible);
			if (!_isCameraOnPlayer)
			{
				_owner.BattleCamera.ResetFollowTarget();
			}
		}

		/// <summary>
		/// Handler for InputScreen.OnShowNotification. It closes the pause screen and replays the
		/// notification queue from its first entry.
		/// </summary>
		private void GamePauseOnOnPauseToggle()
		{
			Gui.Close<GamePauseScreen>();
			ShowNotification();
		}

		public void SetShowNotificationOnPrepare(bool value)
		{
			_showNotificationOnPrepare = value;
		}

		public void SetStartNotificationDelay(float value)
		{
			_notificationDelay = value;
		}

		public void SetFocusValue(float focusValue)
		{
			_initialFocusValue = focusValue;
		}

		public void SetAIFocusValue(float focusValue)
		{
			_initialAIFocusValue = focusValue;
		}

		public void SetAIFocus(bool isOn)
		{
			_isAIFocusOn = isOn;
		}

		public void SetCameraOnPlayer()
		{
			_isCameraOnPlayer = true;
		}

		public void SetAiState(bool isOn, bool isVisible = true)
		{
			_isAiEnabled = isOn;
			_isAiVisible = isVisible;
		}

		public void SetAiPreset(string aiPreset)
		{
			_aiPreset = aiPreset;
		}

		public void SetDelayToForceNotificationWindow(float delay)
		{
			_timeToForceKeepNotification = delay;
		}

		public void SetTweenIgnoreTimeScaleOnPause(bool isIgnored)
		{
			_tweenIgnoreTimeScaleOnPause = isIgnored;
		}

		/// <summary>
		/// Subclass input restrictions run first. The objective, AI brain and input-screen flags
		/// are set after them, and the notification handler subscribed here is removed in Dispose.
		/// </summary>
		public virtual void Activate()
		{
			ProcessInitialInputRestrictions();
			UpdateObjective();
			Player.BodyConstructor.AnimatorAligner.IgnoreOpponent = !_isAiVisible;

			if (_isAiEnabled)
			{
				// A null or empty preset falls back to the behaviour preset in the current level's
				// definition.
				var preset = string.IsNullOrEmpty(_aiPreset) ? GameMediator.CurrentLevel.Def.AiBehaviourPreset : _aiPreset;
				Opponent.SetBehaviourById(preset);
				Opponent.RestartBrain();
			}
			else
			{
				Opponent.BrainMode = AIMode.Off;
			}

			InputScreen.IsExitEnabled = _isExitFromBattleEnabled;
			InputScreen.TweenIgnoreTimeScaleOnPause = _tweenIgnoreTimeScaleOnPause;
			InputScreen.OnShowNotification += GamePauseOnOnPauseToggle;
		}

		public virtual void OnPlayerAction(BattleAction action)
		{
		}

		public virtual void OnOpponentAction(BattleAction action)
		{
		}

		public virtual void OnPlayerActionEnd()
		{
		}

		public virtual void OnOpponentActionEnd()
		{
		}

		public virtual void OnPlayerDealDamage(BattleAction action)
		{
		}

		public virtual void OnOpponentDealDamage(BattleAction action)
		{
		}

		/// <summary>
		/// The timer fires once and then clears itself. Only the most recent timer is kept in
		/// _currentTimer, and that is the one Dispose stops.
		/// </summary>
		protected void ShowNotificationWithDelay(float delay)
		{
			_currentTimer = new Timer(_updateProvider, delay, () =>
			{
				ShowNotification();
				ClearTimer();
			});
			_currentTimer.Run();
		}

		private void ClearTimer()
		{
			if (_currentTimer != null)
			{
				_currentTimer.Stop();
				_currentTimer.Dispose();
				_currentTimer = null;
			}
		}

		/// <summary>
		/// Shows the notifications one by one: each message box's close callback calls this method
		/// again with the next index. With two entries, index 0 shows the first, closing it shows
		/// index 1, and closing that reaches index 2, which runs the finishing branch. With an
		/// empty list the method goes straight to the finishing branch.
		/// </summary>
		protected void ShowNotification(Action onAllShown = null, int notificationIdx = 0)
		{
			var startBattleScreen = Gui.Get<StartBattleScreen>();
			if (notificationIdx >= _notificationsList.Count)
			{
				// The finishing branch resumes the start-battle screen, calls the
				// NotificationsShown hook and then the caller's callback.
				if (startBattleScreen != null)
				{
					startBattleScreen.Suspend(false);
				}

				NotificationsShown();

				if (onAllShown != null)
				{
					onAllShown();
				}

				// The EventSystem is enabled while a box is open and disabled once the whole
				// sequence ends.
				_eventSystem.enabled = false;
				return;
			}

			// The start-battle screen is suspended only while it is active.
			if (startBattleScreen != null)
			{
				if (startBattleScreen.gameObject.activeSelf)
				{
					startBattleScreen.Suspend(true);
				}
			}

			var notification = _notificationsList[notificationIdx];
			// When freezing is on, time is frozen for each box and set back to 1 in the close
			// callback, before the next box is shown.
			if (_isFreezeTimeOnNotification)
			{
				TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.UnityTime, 0);
			}
			_eventSystem.enabled = true;
			MessageBoxScreen.ShowCoachHit(notification.Item1, notification.Item2, () =>
			{
				if (_isFreezeTimeOnNotification)
				{
					TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.UnityTime, 1);
				}
				ShowNotification(onAllShown, notificationIdx + 1);
			});
		}

		/// <summary>
		/// Subclass hook, called once the last notification in the queue has been closed.
		/// </summary>
		protected virtual void NotificationsShown()
		{

		}

		/// <summary>
		/// Does nothing when no HUD screen exists, and clears the HUD objective when no objective
		/// text is set. Otherwise the localized text is formatted with the target, the current
		/// count and the target again. With a target of 3 and a count of 1, the template "{1}/{0}"
		/// gives "1/3". Every successful update is also logged to the stats service.
		/// </summary>
		protected virtual void UpdateObjective()
		{
			var hud = Gui.Get<HUDScreen>();
			if (hud == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(_objectiveText))
			{
				hud.SetObjective(string.Empty);
				return;
			}
			var objective = Localization.Get(_objectiveText);
			objective = string.Format(objective, RepeatsToComplete, CurrentRepeats, RepeatsToComplete);
			hud.SetObjective(objective);
			_fencingStats.LogTutorialBasicShowMessage(_gameBbMediator.BattleMode, _objectiveText
				, _owner.GetCurrentType(typeof(TutorialRoundStepTryAttackAction)), CurrentRepeats);
		}

		/// <summary>
		/// Passes the constructor's flag through, so movement is locked only if the step was
		/// created with isMovementRestricted set to true.
		/// </summary>
		protected void RestrictMovement()
		{
			InputScreen.SetMovementRestricted(_isMovementRestricted);
		}

		/// <summary>
		/// Disables all three action buttons, then re-enables only those whose slot is in
		/// AllowedSlots. A null array leaves every button disabled, and slot values other than the
		/// three listed are ignored.
		/// </summary>
		protected void RestrictActions()
		{
			InputScreen.SetAttackButtonEnabled(false);
			InputScreen.SetSpecialButtonEnabled(false);
			InputScreen.SetParryButtonEnabled(false);

			if (AllowedSlots == null)
			{
				return;
			}

			for (var i = 0; i < AllowedSlots.Length; i++)
			{
				var s = AllowedSlots[i];
				switch (s)
				{
					case S.BattleActionSlot.Attack:
						InputScreen.SetAttackButtonEnabled(true);

						break;
					case S.BattleActionSlot.Special:
						InputScreen.SetSpecialButtonEnabled(true);

						break;
					case S.BattleActionSlot.Defence:
						InputScreen.SetParryButtonEnabled(true);

						break;
				}
			}
		}

		/// <summary>
		/// Disables the action buttons and locks movement, whatever AllowedSlots contains.
		/// </summary>
		protected void DisableAllInput()
		{
			InputScreen.SetAttackButtonEnabled(false);
			InputScreen.SetSpecialButtonEnabled(false);
			InputScreen.SetParryButtonEnabled(false);
			InputScreen.SetMovementRestricted(true);
		}

		/// <summary>
		/// Called first in Activate; each subclass chooses which restrictions to apply.
		/// </summary>
		protected abstract void ProcessInitialInputRestrictions();

		/// <summary>
		/// Re-enables every button and movement whatever the step had configured. The InputScreen
		/// check lets a step be disposed even if SetupInputScreen was never called.
		/// </summary>
		public virtual void Dispose()
		{
			Player.BodyConstructor.AnimatorAligner.IgnoreOpponent = false;
			if (_currentTimer != null)
			{
				ClearTimer();
			}

			if (InputScreen != null)
			{
				InputScreen.SetAttackButtonEnabled(true);
				InputScreen.SetSpecialButtonEnabled(true);
				InputScreen.SetParryButtonEnabled(true);
				InputScreen.SetMovementRestricted(false);
				InputScreen.TweenIgnoreTimeScaleOnPause = true;
				InputScreen.OnShowNotification -= GamePauseOnOnPauseToggle;
			}
		}

		/// <summary>
		/// Only the sign of direction matters. A negative value highlights the backward button, a
		/// positive value the forward button, and zero highlights neither.
		/// </summary>
		protected void FocusMovementButtonByLandmark(int direction)
		{
			if (direction < 0)
			{
				InputScreen.FocusMoveBackwardButton(true);
				InputScreen.FocusMoveForwardButton(false);

			}
			else if (direction > 0)
			{
				InputScreen.FocusMoveForwardButton(true);
				InputScreen.FocusMoveBackwardButton(false);
			}
			else
			{
				InputScreen.FocusMoveForwardButton(false);
				InputScreen.FocusMoveBackwardButton(false);
			}
		}
	}
}
