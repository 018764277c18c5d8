/*
 * Turns a sequence element into a battle action for the player: attacks choose the primary or
 * secondary slot with about even odds, and every other element type selects BLOCK.
 */
using UnityEngine;
using System;

namespace Fencing
{
    public class TrainingInput : MonoBehaviour, IPlayerInput
    {
        #region IPlayerInput implementation
        public event Action<S.BattleActionSlot> ActionSelected;

        public event Action<bool> OnBackwardPressed;

        public event Action<bool> OnForwardPressed;

        public event Action OnResetMovement;

        public void ExecuteAction(QTESequenceElementType type)
        {
            if (type == QTESequenceElementType.Attack)
            {
                // Range(0f, 1f) above 0.5 selects the primary slot, so each attack slot is picked
                // about half the time.
                if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
                {
                    ActionSelected(S.BattleActionSlot.ATTACK_PRIMARY);
                }
                else
                {
                    ActionSelected(S.BattleActionSlot.ATTACK_SECONDARY);
                }
            }
            else
            {
                ActionSelected(S.BattleActionSlot.BLOCK);
            }
        }

        #endregion

    }
}
