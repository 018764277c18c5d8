/*
 * Completes when a locomotion loop reaches a chosen normalized time; it stays active after state
 * entry so that Update keeps polling.
 */
using System;
using S;
using UnityEngine;

namespace Fencing.AttackMovesData {
public class AwaitMoveAnimController : AwaitAnimBaseController {
    private readonly float _animTime;
    private bool _isLooped;
    private bool _isCompleted;

    public AwaitMoveAnimController(AttackMovesDataRecorder owner, AnimationId animId, Action onDone, float animTime, float delay = 0, float blendValue = 0) : base(owner, animId, onDone, delay, blendValue) {
        _animTime = animTime;
    }
    
    protected override void OnEnterAnimState() {
        IsActive = true;
    }

    public override void Start() {
        _isLooped = false;
        _isCompleted = false;
        Owner.Animator.SetFloat("StepDist", BlendValue);
        base.Start();
    }

    /// <summary>
    /// Requires the dispatcher to report AnimId and the first clip to be at its target weight. It
    /// then waits for a loop wrap (phase below 0.05) before firing once at _animTime. For example,
    /// with _animTime 0.6, time 1.02 marks the wrap and 1.61 completes.
    /// </summary>
    public override void Update() {
        base.Update();
        if (Owner.Constructor.AnimEventDispatcher.AnimId != AnimId) {
            return;
        }
        AnimatorClipInfo[] clipInfo = Owner.Constructor.Animator.GetCurrentAnimatorClipInfo(0);
        float targetWeight = Mathf.Approximately(BlendValue, 0.5f) ? 0.5f : 1;
        if (!Mathf.Approximately(clipInfo[0].weight, targetWeight)) {
            return;
        }

        AnimatorStateInfo info = Owner.Constructor.Animator.GetCurrentAnimatorStateInfo(0);
        float normTime = info.normalizedTime % 1;
        if (normTime < 0.05f) {
            _isLooped = true;
        }

        if (!_isLooped) {
            return;
        }
        
        if (!_isCompleted && normTime >= _animTime) {
            _isCompleted = true;
            Complete();        
        }
    }
}
}
