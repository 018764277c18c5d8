/*
 * Bindable view model for a reward. It holds currency amounts, rating points, achievement points,
 * an icon, a description and flags telling the UI which kind of prize to show. Each value lives in
 * a Property for binding, with a typed accessor around it. IsGameMode and IsStyle use
 * auto-property initializers instead of separate backing fields but work the same way.
 * RevenueModel fills every field once from a revenue definition.
 */
using UiData;

namespace Fencing
{
    public class RevenueContext : Context
    {
        /// <summary>
        /// Copied from the definition's Ingame amount. A positive value here or in Real rules out
        /// IsStyle.
        /// </summary>
        private readonly Property<int> _privateIngameProperty = new Property<int>(false);
        private readonly Property<int> _privateRealProperty = new Property<int>(false);
        private readonly Property<string> _privateIconProperty = new Property<string>(false);
        /// <summary>
        /// Copied unchanged from the definition's PRating.
        /// </summary>
        private readonly Property<int> _privatePRatingProperty = new Property<int>(false);
        private readonly Property<string> _privateDescriptionProperty = new Property<string>(false);
        /// <summary>
        /// True when the definition names a property id or a locker id.
        /// </summary>
        private readonly Property<bool> _privateItemPrizeProperty = new Property<bool>(false);
        /// <summary>
        /// True only for the two locker ids that RevenueModel tests for.
        /// </summary>
        public Property<bool> IsGameModeProperty { get; } = new Property<bool>(false);
        /// <summary>
        /// True for item prizes that are neither game-mode unlocks nor carry in-game or real
        /// amounts.
        /// </summary>
        public Property<bool> IsStyleProperty { get; } = new Property<bool>(false);
        /// <summary>
        /// Copied from the definition's AchievementPoints.
        /// </summary>
        private readonly Property<int> _privateAchievementPointsProperty = new Property<int>(false);
        
        public Property<int> IngameProperty
        {
            get { return _privateIngameProperty; }
        }
        
        public int Ingame
        {
            get { return IngameProperty.GetValue(); }
            set { IngameProperty.SetValue(value); }
        }
        
        public Property<int> RealProperty
        {
            get { return _privateRealProperty; }
        }
        
        public int Real
        {
            get { return RealProperty.GetValue(); }
            set { RealProperty.SetValue(value); }
        }
        
        public Property<string> IconProperty
        {
            get { return _privateIconProperty; }
        }
        
        public string Icon
        {
            get { return IconProperty.GetValue(); }
            set { IconProperty.SetValue(value); }
        }
        
        public Property<int> PRatingProperty
        {
            get { return _privatePRatingProperty; }
        }
        
        public int PRating
        {
            get { return PRatingProperty.GetValue(); }
            set { PRatingProperty.SetValue(value); }
        }
        
        public Property<string> DescriptionProperty
        {
            get { return _privateDescriptionProperty; }
        }
        
        public string Description
        {
            get { return DescriptionProperty.GetValue(); }
            set { DescriptionProperty.SetValue(value); }
        }
        
        public Property<bool> ItemPrizeProperty
        {
            get { return _privateItemPrizeProperty; }
        }
        
        public bool ItemPrize
        {
            get { return ItemPrizeProperty.GetValue(); }
            set { ItemPrizeProperty.SetValue(value); }
        }

        /// <summary>
        /// Reads and writes through the auto-property's Property object, like the other accessors.
        /// </summary>
        public bool IsGameMode
        {
            get { return IsGameModeProperty.GetValue(); }
            set { IsGameModeProperty.SetValue(value); }
        }

        public bool IsStyle
        {
            get { return IsStyleProperty.GetValue(); }
            set { IsStyleProperty.SetValue(value); }
        }
        
        public Property<int> AchievementPointsProperty
        {
            get { return _privateAchievementPointsProperty ; }
        }
        
        public int AchievementPoints
        {
            get { return  AchievementPointsProperty.GetValue(); }
            set {  AchievementPointsProperty.SetValue(value); }
        }
    }
}
