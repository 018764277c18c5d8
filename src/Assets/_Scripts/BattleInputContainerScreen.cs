/*
 * Picks and shows the battle input screen that matches the current battle mode, and keeps the
 * shared HUD canvas non-interactive outside a running round by following round start and finish
 * events. While the game is paused, the pause buttons fade out through a DOTween sequence that
 * animates two fields. Update copies those fields onto every pause button group each frame, and
 * unpausing plays the sequence backwards. Handlers added in OnEnable are removed in OnDisable, so
 * enabling the screen again does not stack them.
 */
using DG.Tweening;
using PestelLib.SharedLogic.Defs;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
	public class BattleInputContainerScreen : MonoBehaviour
	{
		[SerializeField]
		private BattleInputStandardScreen _standardInput;
		[SerializeField]
		private BattleInputSabreScreen _sabreInput;
		[SerializeField]
		private BattleInputTapSlideScreen _slideTapInput;
		[SerializeField]
		private BattleInputTutorialScreen _tutorialScreen;

		// Pause buttons
		[SerializeField] private CanvasGroup[] _pauseButtonsGroup;
		[SerializeField] private CustomButton[] _pauseCustomButtons;
		[SerializeField] private CanvasGroup _canvasGroup;

		[Dependency] private GameBBMediator _gameManager;
		[Dependency] private GamePause _gamePause;
		[Dependency] private UnityEngine.EventSystems.EventSystem _eventSystem;

		private Vector3 _scale;
		private float _alpha = 1f;
		private Sequence _sequence;

		public BattleInputBaseScreen InputScreen { get; private set; }

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
		}

		/// <summary>
		/// Suspending hides the canvas and switches off the whole EventSystem, so no UI anywhere
		/// receives input until this is called with false or the screen is disabled.
		/// </summary>
		public void SetSuspend(bool isSuspend)
		{
			for (int i = 0; i < _pauseCustomButtons.Length; i++)
			{
				_pauseCustomButtons[i].enabled = !isSuspend;
			}
			_canvasGroup.alpha = isSuspend ? 0f : 1f;
			_eventSystem.enabled = !isSuspend;
		}

		private void OnEnable()
		{
			var mode = _gameManager.BattleMode;
			// Standard fight modes share the three-button screen, sabre and sliding-tap have their
			// own screens, and the listed tutorial and training modes use the tutorial screen.
			switch (mode)
			{
				case S.CampaignEventType.Hand:
				case S.CampaignEventType.Arena_Team:
				case S.CampaignEventType.Arena_One:
				case S.CampaignEventType.Cup:
				case S.CampaignEventType.Ladder:
				case S.CampaignEventType.ArenaBoss:
				case S.CampaignEventType.BossAdventure:
				case S.CampaignEventType.ShowFight:
				case S.CampaignEventType.Standard:
				case S.CampaignEventType.Pvp:
				case S.CampaignEventType.OneTouch:
				case S.CampaignEventType.NonStop:
				case S.CampaignEventType.Infinite:
					InputScreen = _standardInput;
					break;
				case S.CampaignEventType.Sabre:
					InputScreen = _sabreInput;
					break;
				case S.CampaignEventType.SlidingTap:
					InputScreen = _slideTapInput;
					break;
				case S.CampaignEventType.Tutorial_Meata_Battle:
				case S.CampaignEventType.Tutorial_Meata_Type_Battle:
				case S.CampaignEventType.Tutorial_Uniqueness_Battle:
				case S.CampaignEventType.Tutorial_Belts_Battle:
				case S.CampaignEventType.Tutorial_Action_Tree_Battle:
				case S.CampaignEventType.Tutorial_Battle:
				case S.CampaignEventType.Tutorial_ToArena:
				case S.CampaignEventType.ActionHandTutorial:
				case S.CampaignEventType.TrainingIntro:
				case S.CampaignEventType.TrainingFinal:
				case S.CampaignEventType.Reduction:
				case S.CampaignEventType.TutorialFocus:
				case S.CampaignEventType.ActionScrollsTutorial:
				case S.CampaignEventType.TrainingCatch:
				case S.CampaignEventType.TutorialFirstBattle:
				case S.CampaignEventType.TutorialFightBasics:
				case S.CampaignEventType.TutorialJab:
				case S.CampaignEventType.TutorialLunge:
				case S.CampaignEventType.TutorialParry:
				case S.CampaignEventType.TutorialRiposte:
				case S.CampaignEventType.TutorialBeat:
				case S.CampaignEventType.TutorialFeint:
				case S.CampaignEventType.TutorialVolt:
				case S.CampaignEventType.TutorialCounterTemp:
				case S.CampaignEventType.TutorialDeublet:
					InputScreen = _tutorialScreen;
					break;
			}

			InputScreen.gameObject.SetActive(true);
			// Input stays blocked until EnableHudOnRoundStarted runs at the start of a round.
			_canvasGroup.interactable = false;
			_gamePause.OnPauseToggle += FadePauseButtons;

			_gameManager.OnRoundStarted += EnableHudOnRoundStarted;
			_gameManager.OnRoundFinish += DisableHuOnRoundFinished;

			// Resetting the tween fields and killing any old sequence means a screen disabled
			// mid-fade comes back fully visible.
			_alpha = 1f;
			_scale = Vector3.one;
			if (_sequence != null) _sequence.Kill();
		}

		private void DisableHuOnRoundFinished()
		{
			_canvasGroup.interactable = false;
		}

		private void Update()
		{
			// The tween only writes _scale and _alpha, so the values reach the buttons only
			// through this copy, which runs just while a sequence exists.
			if (_sequence != null)
			{
				foreach (var buttonsGroup in _pauseButtonsGroup)
				{
					buttonsGroup.transform.localScale = _scale;
					buttonsGroup.alpha = _alpha;
				}
			}
		}

		private void OnDisable()
		{
			if (InputScreen != null)
			{
				InputScreen.gameObject.SetActive(false);
				_canvasGroup.interactable = false;
			}
			_gamePause.OnPauseToggle -= FadePauseButtons;
			_gameManager.OnRoundStarted -= EnableHudOnRoundStarted;
			_gameManager.OnRoundFinish -= DisableHuOnRoundFinished;

			if (_eventSystem != null)
			{
				// Restores input in case the screen was disabled while suspended.
				_eventSystem.enabled = true;
			}
		}

		private void FadePauseButtons(bool pause)
		{
			if (pause)
			{
				// These are global DOTween defaults, so they also apply to tweens created later
				// elsewhere. With auto-kill off, the finished sequence stays alive for
				// PlayBackwards on unpause, and time-scale independence lets it run while the game
				// is paused.
				DOTween.defaultAutoKill = false;
				DOTween.defaultTimeScaleIndependent = true;

				if (_sequence != null)
				{
					_sequence.Kill();
					// Alpha is reset so the new fade starts from full opacity; scale keeps
					// whatever value the killed tween left.
					_alpha = 1f;
				}

				_sequence = DOTween.Sequence();
				// Scale grows to 1.2 in 0.05 s while alpha falls to 0 over 0.2 s, so the whole
				// fade lasts 0.2 s.
				_sequence.Append(DOTween.To(() => _scale, x => _scale = x, new Vector3(1.2f, 1.2f, 1), 0.05f)).SetLoops(1, LoopType.Yoyo);
				_sequence.Join(DOTween.To(() => _alpha, x => _alpha = x, 0, 0.2f));
			}
			else
			{
				// play backwards
				_sequence.PlayBackwards();
			}
		}

		private void EnableHudOnRoundStarted()
		{
			_canvasGroup.interactable = true;
		}
	}
}
