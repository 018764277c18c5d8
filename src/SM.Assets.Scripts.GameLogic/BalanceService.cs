/*
 * Tracks one fencer's focus pool during a round. The constructor derives the maximum and the gain
 * speed from both fencers' card Energy and the constant settings, so the opponent and both effect
 * containers must already be set. Tick refills focus over time and clamps it, SetFocusValue sets
 * it from a fraction, and both notify OnFocusUpdated. IsFocusEnough compares an action's
 * concentration cost against the current value.
 */
using System;
using PestelLib.SharedLogic;
using SM.Core;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class BalanceService
    {
        /// <summary>
        /// Starts as an empty delegate, so invoking it needs no null check.
        /// </summary>
        public Action OnFocusUpdated = () => { };
        [Dependency] 
        private SharedLogicCore _sharedLogicCore;

        private readonly Sportsman _sportsman;
        /// <summary>
        /// Per-second refill: the round's restore speed scaled by FocusGainSpeed.
        /// </summary>
        private readonly float _calculatedRestoreSpeed;
        
        public float NormalizedFocus => Mathf.Clamp01(CurrentFocus / MaxFocus);
        public float CurrentFocus { get; set; }
        public float FocusGainSpeed { get; }
        public float MaxFocus { get; set; }

        public BalanceService(Sportsman sportsman, float roundFocusRestoreSpeed)
        {
            // Injection comes first because both calculations below read the constant settings.
            ContainerHolder.Container.BuildUp(this);
            _sportsman = sportsman;
            MaxFocus = GetMaxFocuse(sportsman);
            FocusGainSpeed = GetFocuseGainSpeed(sportsman);
            _calculatedRestoreSpeed = roundFocusRestoreSpeed * FocusGainSpeed;
        }
        
        /// <summary>
        /// Base speed plus this fencer's Energy bonus minus the opponent's Energy loss, each
        /// clamped to [0, its cap]; with base 1, a bonus term of 0.3 and a loss term of 0.5 capped
        /// at 0.2, the speed is 1.1.
        /// </summary>
        private float GetFocuseGainSpeed(Sportsman sportsman)
        {
            var EnemyCoef = sportsman.Opponent.CardEffectsContainer.Energy * _sharedLogicCore.ConstantSettings.ConcentrationSpeedLossCoef;
            var MineCoef = sportsman.CardEffectsContainer.Energy * _sharedLogicCore.ConstantSettings.ConcentrationSpeedBonusCoef;
            var currentBonus = Mathf.Clamp(MineCoef, 0,
                _sharedLogicCore.ConstantSettings.MaxConcentrationSpeedBonus);
            var currentLoss = Mathf.Clamp(EnemyCoef, 0,
                _sharedLogicCore.ConstantSettings.MaxConcentrationSpeedLoss);

            var actualSpeed = _sharedLogicCore.ConstantSettings.BaseConcentrationSpeed + currentBonus - currentLoss;
            return actualSpeed;
        }
        
        /// <summary>
        /// Same pattern for the maximum, then multiplied by 1 + BannerBonusValue when the banner
        /// school bonus is active, e.g. 10 with a banner value of 0.2 becomes 12. The banner check
        /// reads _sportsman, which the constructor assigns before calling this.
        /// </summary>
        private float GetMaxFocuse(Sportsman sportsman)
        {
            var enemyCoef = sportsman.Opponent.CardEffectsContainer.Energy * _sharedLogicCore.ConstantSettings.ConcentrationLossCoef;
            var mineCoef = sportsman.CardEffectsContainer.Energy * _sharedLogicCore.ConstantSettings.ConcentrationBonusCoef;
            var currentBonus = Mathf.Clamp(mineCoef,
                0,
                _sharedLogicCore.ConstantSettings.MaxConcentrationBonus);
            var currentLoss = Mathf.Clamp(enemyCoef,
                0,
                _sharedLogicCore.ConstantSettings.MaxConcentrationLoss);

            var focus = _sharedLogicCore.ConstantSettings.BaseConcentration + currentBonus - currentLoss;
            var bannerMult = 1 + (_sportsman.CardEffectsContainer.SchoolBonuses.Banner
                ? _sharedLogicCore.ConstantSettings.BannerBonusValue
                : 0);
            return focus * bannerMult;
        }

        public bool IsFocusEnough(BattleAction action)
        {
            return action.Def.ConcentrationCost <= CurrentFocus;
        }

        public void SetFocusValue(float normalizedValue)
        {
            // Clamps to [0, 1] and maps linearly onto [0, MaxFocus]; 0.5 with a maximum of 12
            // gives 6.
            normalizedValue = Mathf.Clamp01(normalizedValue);
            CurrentFocus = Mathf.Lerp(0, MaxFocus, normalizedValue);
            OnFocusUpdated.SafeInvoke();
        }
        
        public void SetMaxFocus(float value)
        {
            // CurrentFocus is not clamped here; the next Tick clamps it to the new maximum.
            MaxFocus = value;
        }

        public void Tick()
        {
            // Refill first, then clamp, so focus never exceeds MaxFocus and a negative restore
            // speed drains it no lower than 0.
            CurrentFocus += _calculatedRestoreSpeed * Time.deltaTime;
            CurrentFocus = Mathf.Clamp(CurrentFocus, 0f, MaxFocus);
            OnFocusUpdated.SafeInvoke();
        }
    }
}
