/*
 * Bindable view state for one quest entry: each field is a Property<T> with a matching accessor,
 * and the revenue part is a nested RevenueContext held in a VariableContext. The model passed to
 * the constructor is exposed through IModelReference, so code holding only the context can reach
 * the object it was built for. The class does no computation and checks nothing, so whoever fills
 * it must keep related fields consistent.
 */
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entities;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class QuestContext : Context, IModelReference
    {
        public QuestContext(object model)
        {
            // Stored as given, including null; it cannot be changed after construction.
            Model = model;
        }

        /// <summary>
        /// Typed as object, so callers cast it to whatever model they passed in.
        /// </summary>
        public object Model { get; private set; }

        private readonly Property<string> _privateIdProperty = new Property<string>();
        public Property<string> IdProperty { get { return _privateIdProperty; } }

        public string Id { get { return IdProperty.GetValue(); } set { IdProperty.SetValue(value); } }

        private readonly Property<string> _privateNameProperty = new Property<string>();
        public Property<string> NameProperty { get { return _privateNameProperty; } }

        public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

        private readonly Property<string> _privateDescriptionProperty = new Property<string>();
        public Property<string> DescriptionProperty { get { return _privateDescriptionProperty; } }

        public string Description { get { return DescriptionProperty.GetValue(); } set { DescriptionProperty.SetValue(value); } }

        private readonly Property<string> _privateIconProperty = new Property<string>();
        public Property<string> IconProperty { get { return _privateIconProperty; } }

        public string Icon { get { return IconProperty.GetValue(); } set { IconProperty.SetValue(value); } }

        private readonly Property<int> _privateAmountProperty = new Property<int>();
        public Property<int> AmountProperty { get { return _privateAmountProperty; } }

        /// <summary>
        /// Amount and MaxAmount are independent values; nothing here clamps Amount to MaxAmount or
        /// rejects negatives.
        /// </summary>
        public int Amount { get { return AmountProperty.GetValue(); } set { AmountProperty.SetValue(value); } }

        private readonly Property<int> _privateMaxAmountProperty = new Property<int>();
        public Property<int> MaxAmountProperty { get { return _privateMaxAmountProperty; } }

        public int MaxAmount { get { return MaxAmountProperty.GetValue(); } set { MaxAmountProperty.SetValue(value); } }

        /// <summary>
        /// Revenue reads and writes this holder's Value, so assigning Revenue swaps the whole
        /// nested context rather than copying its fields.
        /// </summary>
        public readonly VariableContext<RevenueContext> RevenueEzVariableContext = new VariableContext<RevenueContext>();
        public RevenueContext Revenue { get { return RevenueEzVariableContext.Value; } set { RevenueEzVariableContext.Value = value; } }

        private readonly Property<string> _privateCooldownProperty = new Property<string>();
        public Property<string> CooldownProperty { get { return _privateCooldownProperty; } }

        /// <summary>
        /// The Cooldown text and the IsInCooldown flag are set separately; nothing links them, so
        /// an updater must change both together.
        /// </summary>
        public string Cooldown { get { return CooldownProperty.GetValue(); } set { CooldownProperty.SetValue(value); } }

        private readonly Property<bool> _privateIsInCooldownProperty = new Property<bool>();
        public Property<bool> IsInCooldownProperty { get { return _privateIsInCooldownProperty; } }

        public bool IsInCooldown { get { return IsInCooldownProperty.GetValue(); } set { IsInCooldownProperty.SetValue(value); } }

        private readonly Property<bool> _privateIsOldProperty = new Property<bool>();
        public Property<bool> IsOldProperty { get { return _privateIsOldProperty; } }

        public bool IsOld { get { return IsOldProperty.GetValue(); } set { IsOldProperty.SetValue(value); } }

        private readonly Property<int> _privateRequiredLevelProperty = new Property<int>();
        public Property<int> RequiredLevelProperty { get { return _privateRequiredLevelProperty; } }

        public int RequiredLevel { get { return RequiredLevelProperty.GetValue(); } set { RequiredLevelProperty.SetValue(value); } }

        private readonly Property<bool> _privateRevenueUsedProperty = new Property<bool>();
        public Property<bool> RevenueUsedProperty { get { return _privateRevenueUsedProperty; } }

        /// <summary>
        /// RevenueUsed and RevenueReady are separate flags with no rule between them in this class.
        /// </summary>
        public bool RevenueUsed { get { return RevenueUsedProperty.GetValue(); } set { RevenueUsedProperty.SetValue(value); } }

        private readonly Property<bool> _privateRevenueReadyProperty = new Property<bool>();
        public Property<bool> RevenueReadyProperty { get { return _privateRevenueReadyProperty; } }

        public bool RevenueReady { get { return RevenueReadyProperty.GetValue(); } set { RevenueReadyProperty.SetValue(value); } }

        private readonly Property<int> _privateAchievementLevelProperty = new Property<int>();
        public Property<int> AchievementLevelProperty { get { return _privateAchievementLevelProperty; } }

        /// <summary>
        /// AchievementLevel and AchievementUnlocked are likewise unrelated here; unlocking does not
        /// follow from the level.
        /// </summary>
        public int AchievementLevel { get { return AchievementLevelProperty.GetValue(); } set { AchievementLevelProperty.SetValue(value); } }

        private readonly Property<bool> _privateAchievementUnlockedProperty = new Property<bool>();
        public Property<bool> AchievementUnlockedProperty { get { return _privateAchievementUnlockedProperty; } }

        public bool AchievementUnlocked { get { return AchievementUnlockedProperty.GetValue(); } set { AchievementUnlockedProperty.SetValue(value); } }

        private readonly Property<bool> _privateInvisibleProperty = new Property<bool>();
        public Property<bool> InvisibleProperty { get { return _privateInvisibleProperty; } }

        public bool Invisible { get { return InvisibleProperty.GetValue(); } set { InvisibleProperty.SetValue(value); } }
    }
}
