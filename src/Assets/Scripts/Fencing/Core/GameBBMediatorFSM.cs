/*
 * A hand-written state machine for the game flow. ProcessEvent looks up the pair of current state
 * and event in a nested switch and, on a match, calls SwitchToState, which raises OnExitState with
 * the old state and OnEnterState with the new one. Pairs not listed are ignored without error. The
 * main loop runs through Menu, PrepareForBattle, StartRound, Fight, RoundEnd and Dispatch;
 * Dispatch either goes back to StartRound or on to BattleResult. ExitBattle from a round or a
 * result leads through CleanUpBattle back to Menu. IsMaxPoints and IsRoundEnded are plain flags
 * that no transition here reads.
 */
using System;
using PestelLib.DeadlyFastFSM;

public class GameBBMediatorFSM
{
    public GameBBMediatorFSM()
    {
        // Sets the initial state directly, so no OnEnterState is raised for Initialize.
        state = FsmState.Initialize;
    }

    public FsmState state { get; private set; }
    public Action<FsmState> OnEnterState = s => { };
    public Action<FsmState> OnExitState = s => { };

    public bool IsMaxPoints;
    public bool IsRoundEnded;

    /// <summary>
    /// Обработать событие
    /// </summary>
    public void ProcessEvent(FsmEvent evt)
    {
        switch (state)
        {
            case FsmState.Initialize:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.InitMainMenu);
                        break;
                }
                break;
            case FsmState.InitMainMenu:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.Menu);
                        break;
                }
                break;
            case FsmState.Menu:
                switch (evt)
                {
                    case FsmEvent.ToBattle:
                        SwitchToState(FsmState.PrepareForBattle);
                        break;
                }
                break;
            case FsmState.PrepareForBattle:
                switch (evt)
                {
                    case FsmEvent.BattlePrepared:
                        SwitchToState(FsmState.StartRound);
                        break;
                }
                break;
            case FsmState.StartRound:
                switch (evt)
                {
                    case FsmEvent.RoundPrepared:
                        SwitchToState(FsmState.Fight);
                        break;
                    // ExitBattle is accepted from StartRound, Fight, RoundEnd and BattleResult,
                    // but not from PrepareForBattle or Dispatch.
                    case FsmEvent.ExitBattle:
                        SwitchToState(FsmState.CleanUpBattle);
                        break;
                }
                break;
            case FsmState.Fight:
                switch (evt)
                {
                    case FsmEvent.RoundEnded:
                        SwitchToState(FsmState.RoundEnd);
                        break;
                    case FsmEvent.ExitBattle:
                        SwitchToState(FsmState.CleanUpBattle);
                        break;
                }

                break;
            case FsmState.RoundEnd:
                switch (evt)
                {
                    case FsmEvent.EndOfRound:
                        SwitchToState(FsmState.Dispatch);
                        break;
                    case FsmEvent.ExitBattle:
                        SwitchToState(FsmState.CleanUpBattle);
                        break;
                }
                break;
            case FsmState.BattleResult:
                switch (evt)
                {
                    case FsmEvent.ExitBattle:
                        SwitchToState(FsmState.CleanUpBattle);
                        break;
                    // RestartBattle skips Menu and returns straight to preparing a new battle.
                    case FsmEvent.RestartBattle:
                        SwitchToState(FsmState.PrepareForBattle);
                        break;
                }
                break;
            case FsmState.Dispatch:
                switch (evt)
                {
                    case FsmEvent.BattleResult:
                        SwitchToState(FsmState.BattleResult);
                        break;
                    // Here RoundEnded starts a new round, for example Fight -RoundEnded-> RoundEnd
                    // -EndOfRound-> Dispatch -RoundEnded-> StartRound -RoundPrepared-> Fight.
                    case FsmEvent.RoundEnded:
                        SwitchToState(FsmState.StartRound);
                        break;
                }
                break;
            case FsmState.CleanUpBattle:
                switch (evt)
                {
                    case FsmEvent.OnBattleCleanedUp:
                        SwitchToState(FsmState.Menu);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Public and unchecked: any state can be forced here regardless of the table in ProcessEvent.
    /// </summary>
    public void SwitchToState(FsmState newState)
    {
        OnExitState(state);

        state = newState;

        // Handlers may call ProcessEvent from here, so one transition can chain others before
        // SwitchToState returns.
        OnEnterState(state);


    }

    public enum FsmEvent
    {
        FINISHED,
        BattlePrepared,
        BattleResult,
        EndOfRound,
        ExitBattle,
        OnBattleCleanedUp,
        RestartBattle,
        RoundEnded,
        RoundPrepared,
        ToBattle,
    }

    public enum FsmState
    {
        Initialize,
        InitMainMenu,
        Menu,
        PrepareForBattle,
        StartRound,
        Fight,
        RoundEnd,
        BattleResult,
        Dispatch,
        CleanUpBattle
    }
}
