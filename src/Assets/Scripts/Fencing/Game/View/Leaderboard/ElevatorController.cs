/*
 * Plays the elevator on the leaderboard and, after a tower victory, animates the move from the
 * previous tower event to the next one. The component is disabled until Init injects dependencies,
 * stores the view model and screen, and calls StartElevator once directly and again on each change
 * of IsElevatorEnabled. Deinit removes that subscription.
 */
using System.Collections;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class ElevatorController : MonoBehaviour
	{
		private const int TowerUnlocked = 1;
		private const int TowerPassed = 2;
		
		[Dependency] private SharedLogicCore _sharedLogicCore;
		[Dependency] private GameSessionData _gameSession;
		
		private Animator _elevatorAnimator;
		private LeaderboardContext _leaderboardViewModel;
		private LeaderboardScreen _leaderboardScreen;

		private void Start()
		{
			// Keeps the component inactive until Init supplies its context.
			enabled = false;
		}

		public void Init (LeaderboardContext context, LeaderboardScreen screen)
		{
			ContainerHolder.Container.BuildUp(this);
			_leaderboardScreen = screen;
			_leaderboardViewModel = context;
			enabled = true;
			
			InitializeAnimator();
			SubscribeProcess();
			StartElevator();
		}
		
		public void Deinit()
		{
			UnsubscribeProcess();
		}

		private void InitializeAnimator()
		{
			_elevatorAnimator = GetComponent<Animator>();
		}

		private void SubscribeProcess()
		{
			_leaderboardViewModel.IsElevatorEnabledProperty.OnChange += StartElevator;
		}
		
		private void UnsubscribeProcess()
		{
			_leaderboardViewModel.IsElevatorEnabledProperty.OnChange -= StartElevator;
		}

		private void StartElevator()
		{
			if (!_leaderboardViewModel.IsElevatorEnabled)
			{
				return;
			}
			
			// The next-fight animation plays only when the leaderboard has already been shown once
			// in this session and a tower fight was just won.
			if (_gameSession.LeaderboardScreenIsShown && _gameSession.TowerFightVictory)
			{
				ViewNextTowerFight();
			}
			
			// InstantAppearing is false the first time, so the elevator animates in. It is true on
			// later showings because of the flag set on the next line.
			_elevatorAnimator.SetBool("InstantAppearing", _gameSession.LeaderboardScreenIsShown);
			_gameSession.LeaderboardScreenIsShown = true;
		}
		
		private void ViewNextTowerFight()
		{
			if (_sharedLogicCore.Context.MkTowerModule.TotalWins == 0 || !_gameSession.TowerFightVictory)
			{
				return;
			}
			
			// Clearing the victory flag makes the transition play once per win.
			_gameSession.TowerFightVictory = false;
			StartCoroutine(ShowNextTowerFightAnimationCor());
		}
		
		private IEnumerator ShowNextTowerFightAnimationCor()
		{
			bool firstEventOnLevel = _sharedLogicCore.Context.MkTowerModule.IsFirstEventOnLevel;
			TowerEventContext prevousEvent = null;
			// The event at CurrentEventIndex is the newly reached one, and index minus 1 is the
			// one just passed. There is no previous event when this is the first event on the
			// level.
			TowerEventContext nextEvent = _leaderboardScreen.ViewModel.TowerEvents.GetItem(_sharedLogicCore.Context.MkTowerModule.CurrentEventIndex);
			nextEvent.IsCurrentEvent = false;

			if(firstEventOnLevel == false)
			{
				prevousEvent = _leaderboardScreen.ViewModel.TowerEvents.GetItem(_sharedLogicCore.Context.MkTowerModule.CurrentEventIndex - 1);
				prevousEvent.IsPassed = false;
				prevousEvent.IsCurrentEvent = true;
			}

			// Shows the previous event as current for one second, then plays its passed animation
			// and the next event's unlock animation.
			yield return new WaitForSeconds(1f);
			
			if (firstEventOnLevel == false)
			{
				prevousEvent.AnimationState = TowerPassed;
			}
			
			nextEvent.AnimationState = TowerUnlocked;
		}
	}
}
