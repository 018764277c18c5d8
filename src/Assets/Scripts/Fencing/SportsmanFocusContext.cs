/*
 * Bindable view model for a sportsman's focus display. Each value is stored in its own Property,
 * which UI bindings can watch, and the plain property next to it reads and writes through that
 * Property's GetValue and SetValue. The context only holds values: nothing here derives IsEnough,
 * InvertedThreshold or any other field from the rest. Whoever sets them has to keep related values
 * consistent.
 */
using UiData;
using UnityEngine;

namespace Fencing
{
    public class SportsmanFocusContext : Context
    {
        /// <summary>
        /// Each Property is created once with the context and cannot be replaced, so bindings can
        /// hold on to it for the context's lifetime.
        /// </summary>
        public Property<bool> IsEnoughProperty { get; } = new Property<bool>();

        public bool IsEnough
        {
            get { return IsEnoughProperty.GetValue(); }
            set { IsEnoughProperty.SetValue(value); }
        }

        public Property<float> RelativeValueProperty { get; } = new Property<float>();

        public float RelativeValue
        {
            get { return RelativeValueProperty.GetValue(); }
            set { RelativeValueProperty.SetValue(value); }
        }

        /// <summary>
        /// Set independently of Threshold; reading it recomputes nothing from Threshold.
        /// </summary>
        public Property<float> InvertedThresholdProperty { get; } = new Property<float>();

        public float InvertedThreshold
        {
            get { return InvertedThresholdProperty.GetValue(); }
            set { InvertedThresholdProperty.SetValue(value); }
        }

        public Property<float> ThresholdProperty { get; } = new Property<float>();

        public float Threshold
        {
            get { return ThresholdProperty.GetValue(); }
            set { ThresholdProperty.SetValue(value); }
        }

        public Property<float> AbilityCostProperty { get; } = new Property<float>();

        public float AbilityCost
        {
            get { return AbilityCostProperty.GetValue(); }
            set { AbilityCostProperty.SetValue(value); }
        }

        public Property<bool> IsEnabledProperty { get; } = new Property<bool>();

        public bool IsEnabled
        {
            get { return IsEnabledProperty.GetValue(); }
            set { IsEnabledProperty.SetValue(value); }
        }

        public Property<bool> IsFocusTutorialProperty { get; } = new Property<bool>();

        public bool IsFocusTutorial
        {
            get { return IsFocusTutorialProperty.GetValue(); }
            set { IsFocusTutorialProperty.SetValue(value); }
        }

        public Property<bool> ShowFocusArrowProperty { get; } = new Property<bool>();

        public bool ShowFocusArrow
        {
            get { return ShowFocusArrowProperty.GetValue(); }
            set { ShowFocusArrowProperty.SetValue(value); }
        }

        /// <summary>
        /// Each flag below is a separate switch stored like the rest, and none of them affects
        /// another within this context.
        /// </summary>
        public Property<bool> StopFocuseReplenishmentProperty { get; } = new Property<bool>();

        public bool StopFocuseReplenishment
        {
            get { return StopFocuseReplenishmentProperty.GetValue(); }
            set { StopFocuseReplenishmentProperty.SetValue(value); }
        }

        public Property<bool> AdditionFocusProperty { get; } = new Property<bool>();

        public bool AdditionFocus
        {
            get { return AdditionFocusProperty.GetValue(); }
            set { AdditionFocusProperty.SetValue(value); }
        }

        public Property<bool> IncombustibleFocusProperty { get; } = new Property<bool>();

        public bool IncombustibleFocus
        {
            get { return IncombustibleFocusProperty.GetValue(); }
            set { IncombustibleFocusProperty.SetValue(value); }
        }
    }
}
