/*
 * Drives GameBBMediatorFSM from a MonoBehaviour: mediator events become FSM events, and each state
 * maps to an array of actions. On entering a state its actions get OnEnter, and each frame the
 * current state's actions get Update. A state without an OnUpdateAction is treated as done on
 * entry, so FINISHED is sent at once. A state with one must advance itself from Update, as
 * Initialize does with FINISHED and Fight does when IsRoundEnded is set.
 */
using System;
using System.Collections.Generic;
using PestelLib.DeadlyFastFSM;
using PestelLib.DeadlyFastFSM.Actions;
using UnityEngine;

namespace Fencing
{
	public class GameBBMediatorFSMHolder : MonoBehaviour, IDeadlyFastFsm
	{
		/// <summary>
		/// Compares states by value and hashes them by the underlying int; it serves as the
		/// dictionary's key comparer.
		/// </summary>
		private class CompareStates : IEqualityComparer<GameBBMediatorFSM.FsmState>
		{
			public bool Equals(GameBBMediatorFSM.FsmState x, GameBBMediatorFSM.FsmState y)
			{
				return x == y;
			}

			public int GetHashCode(GameBBMediatorFSM.FsmState obj)
			{
				return (int)obj;
			}
		}

		/// <summary>
		/// Must be assigned in the Inspector, because Awake subscribes to its events before
		/// anything else uses it.
		/// </summary>
		[SerializeField]
		private GameBBMediator _gameBbMediator;

		public GameBBMediatorFSM Fsm;

		private readonly Dictionary<GameBBMediatorFSM.FsmState, IStateAction[]> _stateActions = new Dictionary<GameBBMediatorFSM.FsmState, IStateAction[]>(new CompareStates());
		
		private void Awake()
		{
			Fsm = new GameBBMediatorFSM();
			Fsm.OnEnterState += OnEnterState;
			_gameBbMediator.ToBattle += () => Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.ToBattle);
			_gameBbMediator.BattlePrepared += () => Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.BattlePrepared);
			_gameBbMediator.RoundPrepared += () => Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.RoundPrepared);
			_gameBbMediator.EndOfRound += () => Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.EndOfRound);
			_gameBbMediator.ExitBattle += () => Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.ExitBattle);
			_gameBbMediator.RestartBattle += () => Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.RestartBattle);
			_gameBbMediator.OnBattleCleanedUp += () => Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.OnBattleCleanedUp);

			_stateActions[GameBBMediatorFSM.FsmState.Initialize] = new IStateAction[]
			{
				new OnEnterAction(_gameBbMediator.Initialize),
				new OnUpdateAction(()=> Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.FINISHED))
			};

			_stateActions[GameBBMediatorFSM.FsmState.InitMainMenu] = new IStateAction[]
			{
				new OnEnterAction(_gameBbMediator.ShowMainMenu),
			};

			_stateActions[GameBBMediatorFSM.FsmState.Menu] = new IStateAction[]
			{
				new OnEnterAction(_gameBbMediator.EnteredMenu),
			};

			_stateActions[GameBBMediatorFSM.FsmState.PrepareForBattle] = new IStateAction[]
			{
				new OnEnterAction(_gameBbMediator.PrepareForBattle),
				new OnEnterAction(()=> Fsm.IsMaxPoints = false),
			};

			_stateActions[GameBBMediatorFSM.FsmState.CleanUpBattle] = new IStateAction[]
			{
				new OnEnterAction(_gameBbMediator.CleanUpBattle),
			};

			_stateActions[GameBBMediatorFSM.FsmState.StartRound] = new IStateAction[]
			{
				new OnEnterAction(_gameBbMediator.StartRound),
			};

			_stateActions[GameBBMediatorFSM.FsmState.Fight] = new IStateAction[]
			{
				new OnEnterAction(_gameBbMediator.Fight),
				new OnUpdateAction(()=>
				{
					if(Fsm.IsRoundEnded)
					{
						Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.RoundEnded);
					}
				})
			};

			_stateActions[GameBBMediatorFSM.FsmState.RoundEnd] = new IStateAction[]
			{
				new OnEnterAction(_gameBbMediator.RoundEnd),
			};

			_stateActions[GameBBMediatorFSM.FsmState.Dispatch] = new IStateAction[]
			{
				new OnEnterAction(()=>
				{
					// Dispatch picks its branch on entry from IsMaxPoints, which PrepareForBattle
					// resets to false for each new battle.
					if(Fsm.IsMaxPoints)
					{
						Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.BattleResult);
					}
					else
					{
						Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.RoundEnded);
					}
					
				}),
			};

			_stateActions[GameBBMediatorFSM.FsmState.BattleResult] = new IStateAction[]
			{
				new OnEnterAction(_gameBbMediator.BattleResult),
			};



			_stateActions[GameBBMediatorFSM.FsmState.Fight] = new IStateAction[]
			{
			 new OnEnterAction(_gameBbMediator.Fight),
			 new OnUpdateAction((() =>
			 {
			 if (Fsm.IsRoundEnded)
			 {
				Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.RoundEnded);
			 }
			 })
			)};
		 }

		private void OnDestroy()
		{
			Fsm.OnEnterState -= OnEnterState;
		}

		private void Update()
		{
			if(_stateActions.ContainsKey(Fsm.state))
			{
				foreach (var action in _stateActions[Fsm.state])
				{
					action.Update();
				}

			}

		}

		private void OnEnterState(GameBBMediatorFSM.FsmState fsmState)
		{
			var isEventPorcessed = true;

			// Fsm.state equals fsmState here unless an action switches state; the action array is
			// read once, so a switch in the middle of the loop does not change which actions run.
			if(_stateActions.ContainsKey(Fsm.state))
			{
				foreach (var action in _stateActions[Fsm.state])
				{
					action.OnEnter();

					if(action is OnUpdateAction)
					{
						isEventPorcessed = false; // processed in Update
					}
				}

			}

			// FINISHED is matched only in Initialize and InitMainMenu, so other states ignore it.
			// After a nested switch from Dispatch it is processed against the new state, which
			// ignores it as well.
			if(isEventPorcessed)
			{
				Fsm.ProcessEvent(GameBBMediatorFSM.FsmEvent.FINISHED);
			}
		}

		public void ProcessEvent(GameBBMediatorFSM.FsmEvent evt)
		{
			Fsm.ProcessEvent(evt);
		}

		public void ProcessEvent(string evt)
		{
			// Enum.Parse ignores case here and throws ArgumentException for a name that is not an
			// FsmEvent.
			var fsmEvent = (GameBBMediatorFSM.FsmEvent)Enum.Parse(typeof(GameBBMediatorFSM.FsmEvent), evt, true);
			ProcessEvent(fsmEvent);
		}
	}
}
