/*
 * Teaches blocking. All input starts disabled. When the opponent begins an action, game time slows
 * each frame from 1 to 0 over _delayBeforeFreeze unscaled seconds, then freezes, and the allowed
 * buttons are enabled with parry highlighted. A player action restores game time, holds the
 * opponent's animation for 0.5 s and disables input again. Each hit blocked by PlayerAttack counts
 * a repeat. The subscriptions made in the constructor are removed in Dispose.
 */
using DarkTonic.MasterAudio;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class TutorialRoundStepTryBlock : TutorialRoundStepTryAction
	{
		[Dependency]
		private UpdateProvider _updateProvider;
		[Dependency("Player")]
		private PlayerAttack _playerAttack;

		private float _delayBeforeFreeze;
		private bool _isTrackingOpponentAction;
		private float _waitTimer;

		public TutorialRoundStepTryBlock(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted, S.BattleActionType actionType) :
			base(owner, repeatsToComplete, allowedSlots, isMovementRestricted, actionType)
		{
			// Injection must come first, since the next lines subscribe through the injected
			// fields.
			ContainerHolder.Container.BuildUp(this);

			_updateProvider.OnUpdate += OnUpdate;
			_playerAttack.OnHitBlocked += OnPlayerBlocked;
		}

		public override void Dispose()
		{
			base.Dispose();

			if (_updateProvider != null)
			{
				_updateProvider.OnUpdate -= OnUpdate;
			}

			if (_playerAttack != null)
			{
				_playerAttack.OnHitBlocked -= OnPlayerBlocked;
			}
		}

		public void SetDelayBeforeFreeze(float delay)
		{
			_delayBeforeFreeze = delay;
		}

		protected override void ProcessInitialInputRestrictions()
		{
			DisableAllInput();
		}

		public override void OnOpponentAction(BattleAction action)
		{
			base.OnOpponentAction(action);
			_isTrackingOpponentAction = true;
		}

		public override void OnOpponentActionEnd()
		{
			base.OnOpponentActionEnd();
			_isTrackingOpponentAction = false;
		}

		private void OnPlayerBlocked()
		{
			CurrentRepeats++;
		}

		public override void OnPlayerAction(BattleAction action)
		{
			base.OnPlayerAction(action);

			// Stops the opponent's animator and delays its animation events by the same 0.5 s that
			// the timer waits before restarting the animator.
			Opponent.BodyConstructor.Animator.speed = 0;
			Opponent.BodyConstructor.AnimEventProcessor.OffsetAllEvents(0.5f);
			var timer = new Timer(_updateProvider, 0.5f, () =>
			{
				Opponent.BodyConstructor.Animator.speed = 1;
				InputScreen.SetPauseEnabled(true);
			});
			timer.Run();
			TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.GameTime, 1);
			// Reset so the next opponent action ramps down from full speed again.
			_waitTimer = 0;

			DisableAllInput();
		}

		/// <summary>
		/// Runs only while an opponent action is being tracked.
		/// </summary>
		private void OnUpdate()
		{
			if (!_isTrackingOpponentAction)
			{
				return;
			}

			// Uses unscaled time, so the ramp advances at real speed while game time itself is
			// being slowed.
			_waitTimer += Time.unscaledDeltaTime;
			// For example, with a delay of 2 s, after 0.5 s the ratio is 0.25 and game time is
			// 0.75; at 2 s it reaches 0.
			TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.GameTime, Mathf.Lerp(1, 0, _waitTimer / _delayBeforeFreeze));

			if (_waitTimer >= _delayBeforeFreeze)
			{
				TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.GameTime, 0);
				_isTrackingOpponentAction = false;

				ExecuteAction();
			}
		}

		/// <summary>
		/// Enables only the allowed action buttons, highlights parry, and keeps pausing disabled
		/// until the post-action timer turns it back on.
		/// </summary>
		private void ExecuteAction()
		{
			InputScreen.SetPauseEnabled(false);
			RestrictActions();
			InputScreen.FocusParryButton(true);
		}
	}
}
