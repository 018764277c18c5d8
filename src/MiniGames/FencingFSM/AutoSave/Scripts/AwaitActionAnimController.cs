/*
 * Lead-in controller that, once its state is entered, waits for the dispatcher's attack-complete
 * event, unsubscribes so it fires only once, and then completes.
 */
using System;
using S;
using PestelLib.Utils;

namespace Fencing.AttackMovesData {
public class AwaitActionAnimController : AwaitAnimBaseController {
    public AwaitActionAnimController(AttackMovesDataRecorder owner, AnimationId animId, Action onDone, float delay = 0, float blendValue = 0) : base(owner, animId, onDone, delay, blendValue) {
    }
    
    protected override void OnEnterAnimState() {
        LogUtils.FrameLog("OnEnterAnimState");
        Owner.Constructor.AnimEventDispatcher.OnAttackComplete += OnActionComplete;
    }

    private void OnActionComplete() {
        LogUtils.FrameLog("Action Complete");
        Owner.Constructor.AnimEventDispatcher.OnAttackComplete -= OnActionComplete;
        Complete();
    }
}
}
