/*
 * Once its state is entered, waits for the dispatcher's interrupt-allowed event, unsubscribes so
 * it fires only once, and completes.
 */
using System;
using S;

namespace Fencing.AttackMovesData {
public class AwaitBlockAnimController : AwaitAnimBaseController {
    public AwaitBlockAnimController(AttackMovesDataRecorder owner, AnimationId animId, Action onDone, float delay = 0, float blendValue = 0) : base(owner, animId, onDone, delay, blendValue) {
    }
    
    protected override void OnEnterAnimState() {
        Owner.Constructor.AnimEventDispatcher.OnCanInterruptByAction += OnCanInterruptByAction;
    }

    private void OnCanInterruptByAction() {
        Owner.Constructor.AnimEventDispatcher.OnCanInterruptByAction -= OnCanInterruptByAction;
        Complete();
    }
}
}
