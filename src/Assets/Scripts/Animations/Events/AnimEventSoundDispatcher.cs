/*
 * Turns animation events into C# events: the animator calls these private methods by name, and
 * each one raises its matching event. Every event starts with an empty handler, so raising one
 * never needs a null check.
 */
using UnityEngine;
using System;

namespace Fencing
{
    public class AnimEventSoundDispatcher : MonoBehaviour
    {
        public event Action OnStepSoft = () => { };

        public event Action OnStepHard = () => { };

        public event Action OnStepNorm = () => { };

        public event Action OnWeaponWhoosh = () => { };

        private void StepSoftSound() { OnStepSoft(); }

        private void StepHardSound() { OnStepHard(); }

        private void StepNormSound() { OnStepNorm(); }

        private void WeaponWhooshSound() { OnWeaponWhoosh(); }
    }
}
