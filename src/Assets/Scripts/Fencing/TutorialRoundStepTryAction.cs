/*
 * Base for steps where the player must perform an action. If SetLandmark(true) was called,
 * Activate places a landmark: entering it highlights the preferred action button, leaving it
 * removes the highlight, and side changes refocus the movement buttons. Without a landmark,
 * focusWithoutLandmark highlights the action button at once, and the two properties can highlight
 * movement buttons too. Subclasses decide how repeats are counted.
 */
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public abstract class TutorialRoundStepTryAction : TutorialRoundStepBase
	{
		protected readonly S.BattleActionType ActionType;
		protected Landmark _landmark;
		protected float _distance;
		protected Transform _landmarkParent;

		private S.BattleActionSlot _prefferedSlot;
		private bool _isLandmarkShown;
		private bool _focusWithoutLandmark;

		public bool FocusForwardButtonWithoutLandmark { get; set; }
		public bool FocusBackwardButtonWithoutLandmark { get; set; }

		protected TutorialRoundStepTryAction(TutorialRoundBase owner, int repeatsToComplete, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted, S.BattleActionType actionType) :
			base(owner, repeatsToComplete, allowedSlots, isMovementRestricted)
		{
			ActionType = actionType;
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_landmark != null)
			{
				_landmark.OnLandmarkEnter -= OnLandmarkEnter;
				_landmark.OnLandmarkExit -= OnLandmarkExit;
				_landmark.Hide(true);
				_landmark = null;
			}

			if (InputScreen != null)
			{
				InputScreen.FocusMoveForwardButton(false);
				InputScreen.FocusMoveBackwardButton(false);
			}
		}

		public void SetLandmark(bool isOn)
		{
			_isLandmarkShown = isOn;
		}

		/// <summary>
		/// Only Attack, Special and Defence highlight a button; any other slot value highlights
		/// nothing.
		/// </summary>
		public void SetActionButtonToFocus(S.BattleActionSlot slot, bool focusWithoutLandmark = false)
		{
			_prefferedSlot = slot;
			_focusWithoutLandmark = focusWithoutLandmark;
		}

		/// <summary>
		/// Must be called before Activate for the landmark to get its distance and parent.
		/// </summary>
		public void SetupMovementPoint(float distance, Transform parent = null)
		{
			_landmarkParent = parent;
			_distance = distance;
		}

		public override void Activate()
		{
			base.Activate();

			if (_isLandmarkShown)
			{
				var effects = ContainerHolder.Container.Resolve<BattleEffectsController>();
				_landmark = effects.ShowLandmark(Player.transform, _distance, _landmarkParent);
				_landmark.OnLandmarkEnter += OnLandmarkEnter;
				_landmark.OnLandmarkExit += OnLandmarkExit;
				_landmark.OnTargetSideChanged += FocusMovementButtonByLandmark;

				FocusMovementButtonByLandmark(_landmark.GetTargetSide());
			}
			else if (_focusWithoutLandmark)
			{
				FocusButton(true);
				if (FocusForwardButtonWithoutLandmark)
				{
					InputScreen.FocusMoveForwardButton(true);
				}
				if (FocusBackwardButtonWithoutLandmark)
				{
					InputScreen.FocusMoveBackwardButton(true);
				}
			}
		}

		protected virtual void OnLandmarkEnter()
		{
			FocusButton(true);
		}
		protected virtual void OnLandmarkExit()
		{
			FocusButton(false);
		}

		private void FocusButton(bool isFocus)
		{
			switch (_prefferedSlot)
			{
				case S.BattleActionSlot.Attack:
					InputScreen.FocusAttackButton(isFocus);
					break;
				case S.BattleActionSlot.Special:
					InputScreen.FocusSpecialButton(isFocus);
					break;
				case S.BattleActionSlot.Defence:
					InputScreen.FocusParryButton(isFocus);
					break;
			}
		}
	}
}
