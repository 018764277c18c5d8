/*
 * Base for lead-in controllers. Start brings the character into AnimId, by cross-fade unless the
 * dispatcher already reports that id. OnEnterAnimState is then called, either directly or from a
 * state-entry callback, and the subclass decides when to call Complete. Complete runs a coroutine
 * on the owner that waits Delay seconds, deactivates the controller and calls OnDone, unless
 * ForceCleanUp has run.
 */
using System;
using System.Collections;
using S;
using UnityEngine;

namespace Fencing.AttackMovesData {
public abstract class AwaitAnimBaseController {
    public readonly AnimationId AnimId;
    public readonly float BlendValue;
    
    protected readonly AttackMovesDataRecorder Owner;
    protected readonly Action OnDone;
    protected readonly float Delay;
    
    public bool IsActive { get; protected set; }

    private bool _forcedCleanUp;

    protected AwaitAnimBaseController(AttackMovesDataRecorder owner, AnimationId animId, Action onDone, float delay = 0, float blendValue = 0) {
        Owner = owner;
        AnimId = animId;
        Delay = delay;
        BlendValue = blendValue;
        OnDone = onDone;
    }

    public virtual void Start() {
        IsActive = true;
        _forcedCleanUp = false;
        string animName = Owner.GetAnimNameById(AnimId);
        PestelLib.Utils.LogUtils.FrameLog("Gonna start from " + animName);
        
        // If the character is already in the target animation, no state-entry event would arrive,
        // so the entry step runs at once.
        if (Owner.Constructor.AnimEventDispatcher.AnimId == AnimId) {
            OnEnterAnimState();
        } else {
            Owner.CrossFadeTo(animName);
        }
    }

    public virtual void Update() {
        
    }
    
    public void OnAnimationStateChanged(AnimationStateInfo stateInfo) {
        if (!IsActive) {
            return;
        }
        // IsActive is cleared before the entry step, so later state entries are ignored; a
        // subclass may set it again.
        if (stateInfo.Id == AnimId) {
            IsActive = false;
            OnEnterAnimState();
        }
    }

    public void ForceCleanUp() {
        _forcedCleanUp = true;
        CleanUp();
    }

    protected virtual void Complete() {
        if (_forcedCleanUp) {
            return;
        }
        Owner.StartCoroutine(DoComplete());
    }

    protected IEnumerator DoComplete() {
        if (Delay > 0) {
            yield return new WaitForSeconds(Delay);        
        }
        // Checked again after the delay, so a forced clean-up during the wait still stops OnDone.
        if (_forcedCleanUp) {
            yield break;
        }
        CleanUp(); 
        OnDone();
    }
    
    protected virtual void CleanUp() {
        IsActive = false;
    }
    
    protected abstract void OnEnterAnimState();
}
}
