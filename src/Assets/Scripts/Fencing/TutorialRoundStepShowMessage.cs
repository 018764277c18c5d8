/*
 * Shows one message event from the shared logic definitions, either straight away or after
 * MessageDelay seconds. While the message is shown, all battle input and pausing are disabled;
 * optionally time is frozen and the HUD is brought on top. Hiding the message counts the single
 * repeat, restores pause, and re-enables input after a short delay.
 */
using JetBrains.Annotations;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class TutorialRoundStepShowMessage : TutorialRoundStepBase
	{
		[Dependency]
		[UsedImplicitly]
		private UpdateProvider _updateProvider;
		[Dependency]
		[UsedImplicitly]
		private SharedLogicCore _sharedLogic;
		[Dependency]
		private IFencingStats _fencingStats;

		/// <summary>
		/// A timer separate from the base class's private one; only this one is used for
		/// MessageDelay.
		/// </summary>
		private Timer _currentTimer;

		public TutorialRoundStepShowMessage(TutorialRoundBase owner, S.BattleActionSlot[] allowedSlots = null, bool isMovementRestricted = true, bool shouldTakeFocused = true) :
			base(owner, 1, allowedSlots, isMovementRestricted)
		{
			ContainerHolder.Container.BuildUp(this);
			ShowFocuseArrow = false;
			GUIAtop = false;
		}

		public bool ShowFocuseArrow { get; set; }
		public string MessageEventId { get; set; }
		public bool FreezeTime  { get; set; }
		public float MessageDelay { get; set; }
		public bool GUIAtop { get; set; }

		public override void Dispose()
		{
			base.Dispose();
			ClearTimer();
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

		public override void Activate()
		{
			base.Activate();
			// Pausing stays off until OnMessageHidden turns it back on.
			InputScreen.SetPauseEnabled(false);

			if (MessageDelay > 0)
			{
				_currentTimer = new Timer(_updateProvider, MessageDelay, () =>
				{
					ShowMessage();
					ClearTimer();
				});
				_currentTimer.Run();
			}
			else
			{
				ShowMessage();
			}
		}

		private void ShowMessage()
		{
			// MessageEventId must name an entry in MessageEventsById before this runs.
			_fencingStats.LogMessagesByTutorialIntro(MessageEventId);

			Player.ViewModel.Focus.ShowFocusArrow = ShowFocuseArrow;

			var battleInputScreen = Gui.Get<BattleInputContainerScreen>();
			battleInputScreen.InputScreen.DisableEverything();
			// The force-keep time comes from the base class, set through
			// SetDelayToForceNotificationWindow.
			MessageBoxScreen.ShowMessageEvent(_sharedLogic.Defs.MessageEventsById[MessageEventId], OnMessageHidden, _timeToForceKeepNotification);
			if (GUIAtop)
			{
				Gui.FocusScreen<HUDScreen>();
			}

			if (FreezeTime)
			{
				TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.UnityTime, 0);
			}
		}

		/// <summary>
		/// Restores time before counting the repeat, so completion runs at normal time. Input is
		/// re-enabled after 0.2 s, and only if the input screen is active and enabled.
		/// </summary>
		private void OnMessageHidden()
		{
			Player.ViewModel.Focus.ShowFocusArrow = false;

			if (FreezeTime)
			{
				TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.UnityTime, 1);
			}
			CurrentRepeats++;
			InputScreen.SetPauseEnabled(true);
			var battleInputScreen = Gui.Get<BattleInputContainerScreen>();
			if (battleInputScreen.InputScreen.isActiveAndEnabled)
			{
				battleInputScreen.InputScreen.EnableEverythingDelayed(0.2f);
			}
		}

		protected override void ProcessInitialInputRestrictions()
		{
			RestrictActions();
			RestrictMovement();
		}
	}
}
