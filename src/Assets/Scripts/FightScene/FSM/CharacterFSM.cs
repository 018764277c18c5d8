using System;
using System.Collections.Generic;

// The fencer's animation state machine (a fast generated FSM, driven by CharacterFSMHolder): its variables are set
// by the battle scripts, events come from them and from the holder's state actions; each state plays its animation.
public class CharacterFSM
{
    public string BattleActionType;

    public string CurrentAnimState;

    public bool HappyAnimationActivated;

    public bool InitDone;

    public bool IsMainPlayer;

    public int MovementDirection;

    public bool OnGotDamage;

    public bool TargetWasIntersected;

    public string VSStart;

    public string VSIdle;

    public string VSEnd;

    public FsmState state { get; private set; }

    public enum FsmState
    {
        BeforeBattle,
        BeforeFight,
        Prepare,
        PrepareMain,
        PrepareSecond,
        Idle,
        MoveForward,
        MoveBackward,
        Attack,
        EndAttack,
        EndIdleBattle,
        GotDamage,
        JumpBack,
        ShortWinCheck,
        ShortWinLeft,
        ShortWinRight,
        ShortLooseCheck,
        ShortLooseLeft,
        ShortLooseRight,
        EndBattleWinCheck,
        EndBattleWinLeft,
        EndBattleWinRight,
        EndBattleLooseCheck,
        EndBattleLooseLeft,
        EndBattleLooseRight,
        Customization,
        CustomizationLookDown,
        CustomizationLookUp,
        CustomizationLookHelmet,
        LoadingScreenAnim,
        LoadingScreenAnimMain,
        LoadingScreenAnimMainIdle,
        LoadingScreenAnimMainEnd,
        LoadingScreenAnimSecond,
        LoadingScreenAnimSecondIdle,
        LoadingScreenAnimSecondEnd,
        LoadingScreenAnimEnd
    }

    public enum FsmEvent
    {
        FINISHED,
        LoadingScreenAnimTypeMain,
        LoadingScreenAnimTypeSecond,
        MoveForward,
        MoveBackward,
        MoveStop,
        ExitSabreIdle,
        OnActionEnd,
        OnGotDamage,
        OnIntersectTarget,
        OnMissTarget,
        OnRegistrationScreen,
        OnCustomizationPreview,
        OnCustomizationLookDown,
        OnCustomizationLookUp,
        OnCustomizationLookHelmet,
        OnLoadingScreen,
        OnEndLoadingAnim,
        OnActionExecute,
        OnActionRestart,
        OnAbortAction,
        OnBackJump
    }

    // The VS screen's start and end states wait for nothing (their cross-fades don't wait): they finish once entered.
    private static readonly HashSet<FsmState> FinishOnEnter = new HashSet<FsmState>
    {
        FsmState.LoadingScreenAnimMain, FsmState.LoadingScreenAnimMainEnd, FsmState.LoadingScreenAnimSecond, FsmState.LoadingScreenAnimSecondEnd
    };

    public Action<FsmState> OnEnterState = delegate { };
    public Action<FsmState> OnExitState = delegate { };

    public CharacterFSM()
    {
        state = FsmState.BeforeBattle;
    }

    public void ProcessEvent(FsmEvent evt)
    {
        switch (evt)
        {
            case FsmEvent.OnLoadingScreen:
                SwitchToState(FsmState.LoadingScreenAnim);
                return;
            case FsmEvent.OnRegistrationScreen:
                SwitchToState(FsmState.Prepare);
                return;
            case FsmEvent.OnCustomizationPreview:
                SwitchToState(FsmState.Customization);
                return;
            case FsmEvent.OnActionExecute:
            case FsmEvent.OnActionRestart:
                SwitchToState(FsmState.Attack);
                return;
            case FsmEvent.OnBackJump:
                SwitchToState(FsmState.JumpBack);
                return;
        }

        switch (state)
        {
            case FsmState.BeforeBattle:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.BeforeFight);
                        break;
                }
                break;
            case FsmState.BeforeFight:
                switch (evt)
                {
                    case FsmEvent.MoveForward:
                        SwitchToState(FsmState.MoveForward);
                        break;
                    case FsmEvent.MoveBackward:
                        SwitchToState(FsmState.MoveBackward);
                        break;
                    case FsmEvent.ExitSabreIdle:
                        SwitchToState(FsmState.Idle);
                        break;
                    case FsmEvent.OnGotDamage:
                        SwitchToState(FsmState.ShortLooseCheck);
                        break;
                }
                break;
            case FsmState.Prepare:
                switch (evt)
                {
                    case FsmEvent.LoadingScreenAnimTypeMain:
                        SwitchToState(FsmState.PrepareMain);
                        break;
                    case FsmEvent.LoadingScreenAnimTypeSecond:
                        SwitchToState(FsmState.PrepareSecond);
                        break;
                }
                break;
            case FsmState.PrepareMain:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.BeforeBattle);
                        break;
                }
                break;
            case FsmState.PrepareSecond:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.BeforeBattle);
                        break;
                }
                break;
            case FsmState.Idle:
                switch (evt)
                {
                    case FsmEvent.MoveForward:
                        SwitchToState(FsmState.MoveForward);
                        break;
                    case FsmEvent.MoveBackward:
                        SwitchToState(FsmState.MoveBackward);
                        break;
                    case FsmEvent.OnGotDamage:
                        SwitchToState(FsmState.ShortLooseCheck);
                        break;
                }
                break;
            case FsmState.MoveForward:
                switch (evt)
                {
                    case FsmEvent.MoveStop:
                        SwitchToState(FsmState.Idle);
                        break;
                    case FsmEvent.MoveBackward:
                        SwitchToState(FsmState.MoveBackward);
                        break;
                    case FsmEvent.OnGotDamage:
                        SwitchToState(FsmState.ShortLooseCheck);
                        break;
                }
                break;
            case FsmState.MoveBackward:
                switch (evt)
                {
                    case FsmEvent.MoveStop:
                        SwitchToState(FsmState.Idle);
                        break;
                    case FsmEvent.MoveForward:
                        SwitchToState(FsmState.MoveForward);
                        break;
                    case FsmEvent.OnGotDamage:
                        SwitchToState(FsmState.ShortLooseCheck);
                        break;
                }
                break;
            case FsmState.Attack:
                switch (evt)
                {
                    case FsmEvent.OnActionEnd:
                    case FsmEvent.OnAbortAction:
                        SwitchToState(FsmState.EndAttack);
                        break;
                }
                break;
            case FsmState.EndAttack:
                switch (evt)
                {
                    case FsmEvent.MoveStop:
                        SwitchToState(FsmState.EndIdleBattle);
                        break;
                    case FsmEvent.MoveForward:
                        SwitchToState(FsmState.MoveForward);
                        break;
                    case FsmEvent.MoveBackward:
                        SwitchToState(FsmState.MoveBackward);
                        break;
                    case FsmEvent.OnGotDamage:
                        SwitchToState(FsmState.ShortLooseCheck);
                        break;
                }
                break;
            case FsmState.EndIdleBattle:
                switch (evt)
                {
                    case FsmEvent.OnIntersectTarget:
                        SwitchToState(FsmState.ShortWinCheck);
                        break;
                    case FsmEvent.OnMissTarget:
                        SwitchToState(FsmState.Idle);
                        break;
                    case FsmEvent.OnGotDamage:
                        SwitchToState(FsmState.ShortLooseCheck);
                        break;
                }
                break;
            case FsmState.GotDamage:
                switch (evt)
                {
                    case FsmEvent.MoveStop:
                        SwitchToState(FsmState.Idle);
                        break;
                    case FsmEvent.ExitSabreIdle:
                        SwitchToState(FsmState.Idle);
                        break;
                    case FsmEvent.MoveForward:
                        SwitchToState(FsmState.MoveForward);
                        break;
                    case FsmEvent.MoveBackward:
                        SwitchToState(FsmState.MoveBackward);
                        break;
                }
                break;
            case FsmState.JumpBack:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.Idle);
                        break;
                }
                break;
            case FsmState.ShortWinCheck:
                switch (evt)
                {
                    case FsmEvent.LoadingScreenAnimTypeMain:
                        SwitchToState(FsmState.ShortWinLeft);
                        break;
                    case FsmEvent.LoadingScreenAnimTypeSecond:
                        SwitchToState(FsmState.ShortWinRight);
                        break;
                }
                break;
            case FsmState.ShortWinLeft:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.Idle);
                        break;
                }
                break;
            case FsmState.ShortWinRight:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.Idle);
                        break;
                }
                break;
            case FsmState.ShortLooseCheck:
                switch (evt)
                {
                    case FsmEvent.LoadingScreenAnimTypeMain:
                        SwitchToState(FsmState.ShortLooseLeft);
                        break;
                    case FsmEvent.LoadingScreenAnimTypeSecond:
                        SwitchToState(FsmState.ShortLooseRight);
                        break;
                }
                break;
            case FsmState.ShortLooseLeft:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.GotDamage);
                        break;
                }
                break;
            case FsmState.ShortLooseRight:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.GotDamage);
                        break;
                }
                break;
            case FsmState.EndBattleWinCheck:
                switch (evt)
                {
                    case FsmEvent.LoadingScreenAnimTypeMain:
                        SwitchToState(FsmState.EndBattleWinLeft);
                        break;
                    case FsmEvent.LoadingScreenAnimTypeSecond:
                        SwitchToState(FsmState.EndBattleWinRight);
                        break;
                }
                break;
            case FsmState.EndBattleWinLeft:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.BeforeBattle);
                        break;
                }
                break;
            case FsmState.EndBattleWinRight:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.BeforeBattle);
                        break;
                }
                break;
            case FsmState.EndBattleLooseCheck:
                switch (evt)
                {
                    case FsmEvent.LoadingScreenAnimTypeMain:
                        SwitchToState(FsmState.EndBattleLooseLeft);
                        break;
                    case FsmEvent.LoadingScreenAnimTypeSecond:
                        SwitchToState(FsmState.EndBattleLooseRight);
                        break;
                }
                break;
            case FsmState.EndBattleLooseLeft:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.BeforeBattle);
                        break;
                }
                break;
            case FsmState.EndBattleLooseRight:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.BeforeBattle);
                        break;
                }
                break;
            case FsmState.Customization:
                switch (evt)
                {
                    case FsmEvent.OnCustomizationLookDown:
                        SwitchToState(FsmState.CustomizationLookDown);
                        break;
                    case FsmEvent.OnCustomizationLookUp:
                        SwitchToState(FsmState.CustomizationLookUp);
                        break;
                    case FsmEvent.OnCustomizationLookHelmet:
                        SwitchToState(FsmState.CustomizationLookHelmet);
                        break;
                }
                break;
            case FsmState.CustomizationLookDown:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.Customization);
                        break;
                }
                break;
            case FsmState.CustomizationLookUp:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.Customization);
                        break;
                }
                break;
            case FsmState.CustomizationLookHelmet:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.Customization);
                        break;
                }
                break;
            case FsmState.LoadingScreenAnim:
                switch (evt)
                {
                    case FsmEvent.LoadingScreenAnimTypeMain:
                        SwitchToState(FsmState.LoadingScreenAnimMain);
                        break;
                    case FsmEvent.LoadingScreenAnimTypeSecond:
                        SwitchToState(FsmState.LoadingScreenAnimSecond);
                        break;
                }
                break;
            case FsmState.LoadingScreenAnimMain:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.LoadingScreenAnimMainIdle);
                        break;
                    case FsmEvent.OnEndLoadingAnim:
                        SwitchToState(FsmState.LoadingScreenAnimMainEnd);
                        break;
                }
                break;
            case FsmState.LoadingScreenAnimMainIdle:
                switch (evt)
                {
                    case FsmEvent.OnEndLoadingAnim:
                        SwitchToState(FsmState.LoadingScreenAnimMainEnd);
                        break;
                }
                break;
            case FsmState.LoadingScreenAnimMainEnd:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.LoadingScreenAnimEnd);
                        break;
                }
                break;
            case FsmState.LoadingScreenAnimSecond:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.LoadingScreenAnimSecondIdle);
                        break;
                    case FsmEvent.OnEndLoadingAnim:
                        SwitchToState(FsmState.LoadingScreenAnimSecondEnd);
                        break;
                }
                break;
            case FsmState.LoadingScreenAnimSecondIdle:
                switch (evt)
                {
                    case FsmEvent.OnEndLoadingAnim:
                        SwitchToState(FsmState.LoadingScreenAnimSecondEnd);
                        break;
                }
                break;
            case FsmState.LoadingScreenAnimSecondEnd:
                switch (evt)
                {
                    case FsmEvent.FINISHED:
                        SwitchToState(FsmState.LoadingScreenAnimEnd);
                        break;
                }
                break;
            case FsmState.LoadingScreenAnimEnd:
                switch (evt)
                {
                    case FsmEvent.LoadingScreenAnimTypeMain:
                        SwitchToState(FsmState.PrepareMain);
                        break;
                    case FsmEvent.LoadingScreenAnimTypeSecond:
                        SwitchToState(FsmState.PrepareSecond);
                        break;
                }
                break;
        }
    }

    public void SwitchToState(FsmState newState)
    {
        OnExitState(state);
        state = newState;
        OnEnterState(state);
        if (state == newState && FinishOnEnter.Contains(newState))
        {
            ProcessEvent(FsmEvent.FINISHED);
        }
    }
}
