/*
 * Base class for minigame detectors. It holds the owning GameObject, an injected shared-logic core
 * and a triggered flag whose setter plays the start-game sound. Subclasses call CalculateSetBonus
 * to get the configured set bonus for a human sportsman that has set item ids, and they may
 * override Dispose.
 */
using System;
using DarkTonic.MasterAudio;
using PestelLib.SharedLogic;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public abstract class BaseMinigameDetector : IDisposable
    {
        /// <summary>
        /// Injected by the DI container. Only CalculateSetBonus reads it.
        /// </summary>
        [Dependency]
        protected SharedLogicCore SharedLogicCore;

        private bool _wasTriggered;

        protected BaseMinigameDetector(GameObject owner)
        {
            Owner = owner;
        }

        protected GameObject Owner { get; private set; }

        protected bool WasTriggered
        {
            get => _wasTriggered;
            // The sound plays on every assignment of true, including repeated ones. Assigning
            // false only clears the flag.
            set
            {
                _wasTriggered = value;
                if (_wasTriggered)
                {
                    MasterAudio.PlaySound("UI_StartGame");
                }
            }
        }

        protected float CalculateSetBonus(Sportsman sportsman)
        {
            // AI sportsmen never get the set bonus.
            if (sportsman is AISportsman)
            {
                return 0;
            }

            // A non-null SetItemsIds gets the full ConstantSettings.SetBonus, even if it is empty.
            // Only a null reference yields 0.
            return !ReferenceEquals(sportsman.CardEffectsContainer.SetItemsIds, null) ? SharedLogicCore.ConstantSettings.SetBonus : 0;
        }

        public virtual void Dispose()
        {
        }

        protected void Log(string message)
        {
        }
    }
}
