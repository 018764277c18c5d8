/*
 * Plays the judges' reaction animations in the arena. When either fencer scores, every judge
 * animator fires one of two hit triggers, and the triggers are split between even and odd indices.
 * At round start both triggers are cleared, so a trigger that was set but not yet consumed cannot
 * fire in the new round. Each override calls the base handler before doing its own work.
 */
using UnityEngine;

namespace Fencing
{
    public class ArenaJudgesController : ArenaDynamicObject
    {
        [SerializeField]
        private Animator[] _judgesAnimators;
        private const string OnHit1 = "OnHit1";
        private const string OnHit2 = "OnHit2";
        
        public override void OnRoundStarted()
        {
            base.OnRoundStarted();

            for (int i = 0; i < _judgesAnimators.Length; i++)
            {
                _judgesAnimators[i].ResetTrigger(OnHit1);
                _judgesAnimators[i].ResetTrigger(OnHit2);
            }
        }

        public override void OnOpponentHit(int hits) {
            base.OnOpponentHit(hits);

            // A hit count of zero or less plays no reaction. The player-hit handler below follows
            // the same rule.
            if (hits <= 0) {
                return;
            }
            
            PlayHitAnim();
        }

        public override void OnPlayerHit(int hits) {
            base.OnPlayerHit(hits);

            if (hits <= 0) {
                return;
            }

            PlayHitAnim();
        }

        private void PlayHitAnim() {
            string firstAnim, secondAnim;

            // A coin flip decides which trigger the odd-indexed judges get, and the even-indexed
            // judges get the other one. With two or more judges, both animations play at once. For
            // example, rand 0.7 gives OnHit2 to judges 0, 2, … and OnHit1 to judges 1, 3, ….
            float rand = Random.Range(0f, 1f);

            if (rand >= 0.5f) {
                firstAnim = OnHit1;
                secondAnim = OnHit2;
            } else {
                firstAnim = OnHit2;
                secondAnim = OnHit1;
            }

            for (int i = 0; i < _judgesAnimators.Length; i++) {
                if (i % 2 == 0) {
                    _judgesAnimators[i].SetTrigger(secondAnim);
                } else {
                    _judgesAnimators[i].SetTrigger(firstAnim);
                }
            }
        }
    }
}
