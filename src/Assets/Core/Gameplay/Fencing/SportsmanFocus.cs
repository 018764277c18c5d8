/*
 * Tracks a sportsman's focus meter during a round. The constructor injects dependencies, creates a
 * fresh view-model focus context, applies school bonuses and builds a BalanceService scaled by the
 * round's focus multiplier. Tick advances that service unless replenishment is paused, and each
 * OnFocusUpdated is mirrored into the view model. Each executed attack is charged 0.1 s later by
 * lowering normalized focus, never below the Body-bonus floor. Dispose detaches the two event
 * handlers.
 */
using System;
using S;
using UnityDI;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Fencing
{
    public class SportsmanFocus : IDisposable
    {
        private Sportsman _sportsman;

        [Dependency]
        private PestelLib.SharedLogic.SharedLogicCore _sharedLogic;

        private BalanceService _balanceService;

        [Dependency]
        private GameBBMediator _gameMediator;
        [Dependency]
        private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;
        [Dependency]
        private DelayedInvokingSystem _delayedInvokingSystem;
        
        private bool _stopFocusReplenishment;
        /// <summary>
        /// Lowest normalized focus SetFocusValue allows: the Body bonus value when the school has
        /// Body, otherwise 0.
        /// </summary>
        private float _minFocuseNormalize;

        private bool StopFocusReplenishment
        {
            get { return _stopFocusReplenishment; }
            // Tick sees the new flag at once, but the view model's copy is written 0.1 s later
            // through the delayed system.
            set
            {
                _stopFocusReplenishment = value;
                _delayedInvokingSystem.InvokeDelayed(() => OnComplete(value), 0.1f);
            }
        }

        private void OnComplete(bool value)
        {
            _sportsman.ViewModel.Focus.StopFocuseReplenishment = value;
        }

        private void StartReplenishment()
        {
            StopFocusReplenishment = false;
        }

        public SportsmanFocus(Sportsman sportsman)
        {
            // Dependency fields are filled first, because everything below reads them.
            ContainerHolder.Container.BuildUp(this);
            
            _sportsman = sportsman;
            _sportsman.ViewModel.Focus = new SportsmanFocusContext();

            _minFocuseNormalize = _sportsman.CardEffectsContainer.SchoolBonuses.Body ? _sharedLogicCore.ConstantSettings.BodyBonusValue : 0f;
            _sportsman.ViewModel.Focus.AdditionFocus = _sportsman.CardEffectsContainer.SchoolBonuses.Banner;
            _sportsman.ViewModel.Focus.IncombustibleFocus = _sportsman.CardEffectsContainer.SchoolBonuses.Body;
            // IsAvailable is evaluated once here; later changes to the round or tutorial state do
            // not update this flag.
            _sportsman.ViewModel.Focus.IsEnabled = IsAvailable;
            
            _balanceService = new BalanceService(_sportsman, Round.FocusMultiplier);

            _sportsman.SportsmanAttack.OnActionExecute += DelayerExecution;
            _balanceService.OnFocusUpdated += UpdateValues;
        }

        private RoundLogicBase Round
        {
            get
            {
                return _gameMediator.RoundLogic;
            }
        }

        public float CurrentFocusValue
        {
            get { return _balanceService.CurrentFocus; }
        }

        public float MaxFocus  {get { return _balanceService.MaxFocus; }}
        
        public float FocusGainSpeed { get { return _balanceService.FocusGainSpeed; } }
        
        public float NormalizedFocus { get { return _balanceService.NormalizedFocus; } }

        public bool IsInFight { get { return _gameMediator.IsInFight; } }

        public bool IsFullFocus { get { return CurrentFocusValue >= MaxFocus; } }

        /// <summary>
        /// For example, a low coefficient of 0.25 with max focus 100 gives 25, and IsLowFocus holds
        /// at 25 or below.
        /// </summary>
        public float LowFocus { get { return _sharedLogicCore.ConstantSettings.ConcentrationLowCoef * MaxFocus; } }

        public bool IsLowFocus { get { return CurrentFocusValue <= LowFocus; } }
        
        /// <summary>
        /// Needs a positive round focus multiplier, the focus tutorial passed or focus switched on
        /// for this sportsman, and a round that is not a SabreRound.
        /// </summary>
        public bool IsAvailable { get { return Round.FocusMultiplier > 0 && (_sharedLogic.Context.TutorialModule.IsStepPassed(TutorialFlags.FocusTutor) || _sportsman.IsFocusOn) && !(Round is SabreRound); } }

        public bool IsFocusEnough(BattleAction action)
        {
            return _balanceService.IsFocusEnough(action);
        }

        public void SetFocusValue(float normalizedValue)
        {
            // Example: with a Body floor of 0.2, a request for 0.1 sets 0.2; values above the
            // floor pass unchanged.
            if (normalizedValue < _minFocuseNormalize)
            {
                normalizedValue = _minFocuseNormalize;
            }
            _balanceService.SetFocusValue(normalizedValue);
        }

        public void SetMaxFocusValue(float value)
        {
            _balanceService.MaxFocus = value;
        }

        public void StopingFocusReplenishment()
        {
            StopFocusReplenishment = true;
            // Replenishment resumes after a delay in seconds taken from WeaponBonusValue.
            _delayedInvokingSystem.InvokeDelayed(StartReplenishment, _sharedLogicCore.ConstantSettings.WeaponBonusValue);
        }

        public void Dispose()
        {
            if (_balanceService.OnFocusUpdated != null)
            {
                _balanceService.OnFocusUpdated -= UpdateValues;
            }

            _sportsman.SportsmanAttack.OnActionExecute -= DelayerExecution;
        }

        private void DelayerExecution()
        {
            // CurrentAction is read 0.1 s after the event, when the scheduled charge runs, not at
            // the moment the event fires.
            _delayedInvokingSystem.InvokeDelayed(SportsmanAttackOnActionExecute, 0.1f);
        }

        private void SportsmanAttackOnActionExecute()
        {
            // Nothing is charged if no action is current by then.
            if (_sportsman.SportsmanAttack.CurrentAction == null)
                return;

            float focusFactor;
            if (_sportsman.SportsmanAttack.CurrentAction.Type == BattleActionType.ConcentrationHit)
            {
                // Concentration hits pay their full cost as a share of max focus, clamped to 0..1.
                focusFactor = Mathf.Clamp01(_sportsman.SportsmanAttack.CurrentAction.Def.ConcentrationCost / _sportsman.SportsmanFocus.MaxFocus);
            }
            else
            {
                // Other actions get a discount per legendary card: cost 20, max 100, two cards and
                // a master bonus of 0.1 give 20 * 0.8 / 100 = 0.16. A total bonus of 1 or more
                // makes the share 0 or negative, which clamps to 0.
                float bonus = _sportsman.CardEffectsContainer.LegendaryCardsCount * _sharedLogicCore.ConstantSettings.MasterBonus;
                focusFactor = Mathf.Clamp01(_sportsman.SportsmanAttack.CurrentAction.Def.ConcentrationCost * (1 - bonus) / _sportsman.SportsmanFocus.MaxFocus);
            }

            // Goes through SetFocusValue, so the Body floor still applies after the charge.
            _sportsman.SportsmanFocus.SetFocusValue(
                _sportsman.SportsmanFocus.NormalizedFocus - focusFactor);
        }

        public void Tick()
        {
            // The balance service does not advance during the focus tutorial or while
            // replenishment is stopped.
            if (_sportsman.ViewModel.IsInFocusTutorial || StopFocusReplenishment) return;
            _balanceService.Tick();
        }

        private void UpdateValues()
        {
            // RelativeValue is current over max and AbilityCost mirrors it; IsEnough and both
            // thresholds are reset to fixed values on every update.
            _sportsman.ViewModel.Focus.IsEnough = false;
            _sportsman.ViewModel.Focus.RelativeValue = _balanceService.CurrentFocus / _balanceService.MaxFocus;
            _sportsman.ViewModel.Focus.Threshold = 0f;
            _sportsman.ViewModel.Focus.InvertedThreshold = 1f;
            _sportsman.ViewModel.Focus.AbilityCost = _sportsman.ViewModel.Focus.RelativeValue;
        }
    }
}
