/*
 * Supplies the two fixed lists the recorder walks through: attack animations form the outer loop
 * and lead-in await controllers the inner loop. As a result, each attack is recorded after each
 * lead-in that passes the recorder's validity rule.
 */
using System;
using S;

namespace Fencing.AttackMovesData {
public static class AttackMovesDataSequencesGenerator {
    public static AnimationId[] GenerateAttackSequence() {
        // The order here is the recording order. CounterAtack comes first and the Remise
        // controller comes first in the other list, so the starting pair Remise→CounterAtack
        // already satisfies the validity rule. That matters because the recorder resets to index 0
        // on both lists and checks validity only when advancing.
        var result = new AnimationId[] {
            AnimationId.CounterAtack,
            AnimationId.CounterAtackMastered,
            AnimationId.Jab,
            AnimationId.Lunge,
            AnimationId.Feint,
            AnimationId.Doublet,
            AnimationId.Beat,
            AnimationId.CounterTemp,
            AnimationId.Volt,
            AnimationId.JabMastered,
            AnimationId.LungeMastered,
            AnimationId.FeintMastered,
            AnimationId.DoubletMastered,
            AnimationId.BeatMastered,
            AnimationId.CounterTempMastered,
            AnimationId.VoltMastered,
        };

        return result;
    }

    public static AwaitAnimBaseController[] GenerateStartAnimSequence(AttackMovesDataRecorder recorder, Action onComplete) {
        // For simple controllers, the last argument is the delay in seconds between reaching the
        // state and completion. For move controllers, the arguments are the normalized loop time
        // at which to complete, a delay of 0, and a blend value. That blend is written to the
        // StepDist parameter and also sets the clip weight to wait for: 0.5 at blend 0.5,
        // otherwise 1. Action controllers complete on attack completion, block controllers on the
        // interrupt-allowed event, and each BlendValue is stored in the record.
        var result = new AwaitAnimBaseController[] {
            new AwaitAnimSimpleController(recorder, AnimationId.Remise, onComplete, 0.5f),
            new AwaitAnimSimpleController(recorder, AnimationId.Idle, onComplete, 1f),
            new AwaitAnimSimpleController(recorder, AnimationId.StayReady, onComplete, 1f),
            new AwaitMoveAnimController(recorder, AnimationId.FwdWalk, onComplete, 0.5f, 0, 0.5f),
            new AwaitMoveAnimController(recorder, AnimationId.BackWalk, onComplete, 0.5f, 0, 0.5f),
            new AwaitMoveAnimController(recorder, AnimationId.FwdWalk, onComplete, 0.1f, 0, 0f),
            new AwaitMoveAnimController(recorder, AnimationId.FwdWalk, onComplete, 0.3f, 0, 0f),
            new AwaitMoveAnimController(recorder, AnimationId.FwdWalk, onComplete, 0.6f, 0, 0f),
            new AwaitMoveAnimController(recorder, AnimationId.FwdWalk, onComplete, 0.9f, 0, 0f),
            new AwaitMoveAnimController(recorder, AnimationId.FwdWalk, onComplete, 0.1f, 0, 1f),
            new AwaitMoveAnimController(recorder, AnimationId.FwdWalk, onComplete, 0.3f, 0, 1f),
            new AwaitMoveAnimController(recorder, AnimationId.FwdWalk, onComplete, 0.6f, 0, 1f),
            new AwaitMoveAnimController(recorder, AnimationId.FwdWalk, onComplete, 0.9f, 0, 1f),
            new AwaitMoveAnimController(recorder, AnimationId.BackWalk, onComplete, 0.1f, 0, 0f),
            new AwaitMoveAnimController(recorder, AnimationId.BackWalk, onComplete, 0.3f, 0, 0f),
            new AwaitMoveAnimController(recorder, AnimationId.BackWalk, onComplete, 0.6f, 0, 0f),
            new AwaitMoveAnimController(recorder, AnimationId.BackWalk, onComplete, 0.9f, 0, 0f),
            new AwaitMoveAnimController(recorder, AnimationId.BackWalk, onComplete, 0.1f, 0, 1f),
            new AwaitMoveAnimController(recorder, AnimationId.BackWalk, onComplete, 0.3f, 0, 1f),
            new AwaitMoveAnimController(recorder, AnimationId.BackWalk, onComplete, 0.6f, 0, 1f),
            new AwaitMoveAnimController(recorder, AnimationId.BackWalk, onComplete, 0.9f, 0, 1f),
            new AwaitActionAnimController(recorder, AnimationId.JumpBack, onComplete),
            new AwaitBlockAnimController(recorder, AnimationId.Parry, onComplete),
            new AwaitBlockAnimController(recorder, AnimationId.Volt, onComplete),
            new AwaitActionAnimController(recorder, AnimationId.Jab, onComplete),
            new AwaitActionAnimController(recorder, AnimationId.Lunge, onComplete),
            new AwaitActionAnimController(recorder, AnimationId.CounterAtack, onComplete),
            new AwaitActionAnimController(recorder, AnimationId.Feint, onComplete),
            new AwaitActionAnimController(recorder, AnimationId.Doublet, onComplete),
            new AwaitActionAnimController(recorder, AnimationId.Beat, onComplete),
            new AwaitActionAnimController(recorder, AnimationId.CounterTemp, onComplete),
            new AwaitBlockAnimController(recorder, AnimationId.ParryMastered, onComplete),
            new AwaitBlockAnimController(recorder, AnimationId.VoltMastered, onComplete),
            new AwaitAnimSimpleController(recorder, AnimationId.RemiseMastered, onComplete, 0.5f),
            new AwaitActionAnimController(recorder, AnimationId.JabMastered, onComplete),
            new AwaitActionAnimController(recorder, AnimationId.LungeMastered, onComplete),
            new AwaitActionAnimController(recorder, AnimationId.FeintMastered, onComplete),
            new AwaitActionAnimController(recorder, AnimationId.DoubletMastered, onComplete),
            new AwaitActionAnimController(recorder, AnimationId.BeatMastered, onComplete),
            new AwaitActionAnimController(recorder, AnimationId.CounterTempMastered, onComplete),
        };

        return result;
    }
}
}
