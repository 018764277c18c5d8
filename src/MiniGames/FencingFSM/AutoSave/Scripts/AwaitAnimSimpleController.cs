/*
 * Completes as soon as the target state is entered, subject only to the base class delay.
 */
using System;
using S;

namespace Fencing.AttackMovesData {
public class AwaitAnimSimpleController : AwaitAnimBaseController {
    public AwaitAnimSimpleController(AttackMovesDataRecorder owner, AnimationId animId, Action onDone, float delay = 0, float blendValue = 0) : base(owner, animId, onDone, delay, blendValue) {
    }
    
    protected override void OnEnterAnimState() {
        Complete();
    }
}
}
