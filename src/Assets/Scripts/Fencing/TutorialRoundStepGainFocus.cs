/*
 * Completes once the focus notifications have been shown. Prepare brings the HUD to the front and
 * turns on the focus tutorial flag. While notifications are pending, every frame holds both
 * sportsmen's focus at the configured initial values; after NotificationsShown, each frame adds
 * one repeat. The step can finish only after ShowNotification reaches the end of its queue.
 */
using System;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class TutorialRoundStepGainFocus : TutorialRoundStepBase
	{
		[Dependency]
		private UpdateProvider _updateProvider;
		private bool _isNotificationShown;

		public TutorialRoundStepGainFocus(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted) :
			base(owner, repeatsToComplete, allowedSlots, isMovementRestricted)
		{
			// A second BuildUp injects this class's own _updateProvider field.
			ContainerHolder.Container.BuildUp(this);

			// More than one repeat only logs an error; the step is still constructed.
			if (repeatsToComplete > 1)
			{
				Debug.LogError("GainFocus step is too badly written. Only one repeat please");
			}
		}

		public override void Prepare(Action onComplete, Action<int> onRepeatsChanged = null)
		{
			base.Prepare(onComplete, onRepeatsChanged);
			Gui.FocusScreen<HUDScreen>();

			Player.ViewModel.Focus.IsFocusTutorial = true;
		}

		/// <summary>
		/// The update handler subscribed here is removed in Dispose.
		/// </summary>
		public override void Activate()
		{
			base.Activate();

			_updateProvider.OnUpdate += OnUpdate;
		}

		/// <summary>
		/// Restores the normal screen focus and the focus tutorial flag, then lets OnUpdate start
		/// counting repeats.
		/// </summary>
		protected override void NotificationsShown()
		{
			base.NotificationsShown();
			Gui.ResetFocusScreen();
			Player.ViewModel.Focus.IsFocusTutorial = false;
			_isNotificationShown = true;
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_updateProvider != null)
			{
				_updateProvider.OnUpdate -= OnUpdate;
			}
		}

		private void OnUpdate()
		{
			// Keep sportsmans focus since it will be gainned naturally after round prepare time
			if (!_isNotificationShown)
			{
				Player.SportsmanFocus.SetFocusValue(_initialFocusValue);
				Opponent.SportsmanFocus.SetFocusValue(_initialAIFocusValue);
			}
			// Counts once per frame, so with one repeat the first frame after the notifications
			// are shown completes the step.
			if (_isNotificationShown)
			{
				CurrentRepeats++;
			}
		}

		protected override void ProcessInitialInputRestrictions()
		{
			RestrictActions();
		}
	}
}
