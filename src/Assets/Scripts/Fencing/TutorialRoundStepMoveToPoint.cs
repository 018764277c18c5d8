/*
 * Places a landmark at a set distance from the player when the step is activated, and highlights
 * the movement button that points toward it. Entering the landmark plays a sound, removes the
 * landmark and counts the single repeat. Dispose hides a landmark that was never reached.
 */
using DarkTonic.MasterAudio;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class TutorialRoundStepMoveToPoint : TutorialRoundStepBase
	{
		private Landmark _landmark;
		private float _distance;
		private Transform _landmarkParent;

		public TutorialRoundStepMoveToPoint(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted) :
			base(owner, repeatsToComplete, allowedSlots, isMovementRestricted)
		{
			// Any repeat count other than 1 only logs an error.
			if (repeatsToComplete != 1)
			{
				Debug.LogError("Only one repeat for MoveToPoint step supported");
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_landmark != null)
			{
				_landmark.OnLandmarkEnter -= OnLandmarkReached;
				_landmark.Hide(true);
				_landmark = null;
			}
			if (InputScreen != null)
			{
				InputScreen.FocusMoveForwardButton(false);
				InputScreen.FocusMoveBackwardButton(false);
			}
		}

		public override void Activate()
		{
			base.Activate();
			var effects = ContainerHolder.Container.Resolve<BattleEffectsController>();
			// SetupMovementPoint must be called before Activate; otherwise the distance is 0 and
			// the parent is null.
			_landmark = effects.ShowLandmark(Player.transform, _distance, _landmarkParent);
			_landmark.OnLandmarkEnter += OnLandmarkReached;

			var direction = _landmark.GetTargetSide();
			FocusMovementButtonByLandmark(direction);
		}

		public void SetupMovementPoint(float distance, Transform parent = null)
		{
			_landmarkParent = parent;
			_distance = distance;
		}

		private void OnLandmarkReached()
		{
			MasterAudio.PlaySound("UI_StartGame");

			// The landmark is released before the repeat is counted, so any Dispose that follows
			// finds nothing left to unhook or hide.
			_landmark.OnLandmarkEnter -= OnLandmarkReached;
			_landmark.Hide(true);
			_landmark = null;

			CurrentRepeats++;
		}

		protected override void ProcessInitialInputRestrictions()
		{
			RestrictActions();
			RestrictMovement();
		}
	}
}
