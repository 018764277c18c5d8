/*
 * Gives animation events with these method names a receiver that does nothing, so clips that carry
 * those events can play on this object without Unity reporting a missing receiver.
 */
using UnityEngine;

namespace Fencing
{
    public class CharAnimEventsMock : MonoBehaviour
    {

        private void HitStart()
        {
           
        }

        private void HitEnd()
        {
            
        }

        private void BlockStart()
        {
           
        }

        private void BlockEnd()
        {
            
        }

        private void BlockComplete()
        {
            
        }

        private void AttackComplete()
        {
            
        }

        private void DisableCancel()
		{

		}

		private void CanInterruptByAction()
		{
			
		}

        private void FirstStep()
        {
           
        }

		private void LungeHack()
		{
		}

        /// <summary>
        /// These four sound handlers use the same method names as AnimEventSoundDispatcher does for
        /// the same events.
        /// </summary>
        private void StepSoftSound()
        {
            
        }

        private void StepHardSound()
        {
           
        }

        private void StepNormSound()
        {
           
        }

        private void WeaponWhooshSound()
        {
           
        }
    }
}
