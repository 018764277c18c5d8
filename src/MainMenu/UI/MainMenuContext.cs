/*
 * Bindable view-model for the main menu, holding flags, counters, text and six nested locker
 * contexts. Every plain property reads and writes a Property<T> through GetValue and SetValue, so
 * bound views see changes made through either form. Some Property objects are getter-only
 * auto-properties and others are private readonly fields behind a getter; either way one instance
 * lasts for the context's lifetime. Lockers sit in VariableContext holders created with null, so
 * they read as null until assigned. Model holds an outside back-reference.
 */
using UiData;

namespace Fencing
{
    public class MainMenuContext : MonoBehaviourContext, IModelReference
    {
        /// <summary>
        /// The holder fields are readonly, so the holders themselves never change; only their Value
        /// changes, through the locker properties below.
        /// </summary>
        public readonly VariableContext<LockerContext> PvpLockerEzVariableContext;
        public readonly VariableContext<LockerContext> TowerLockerEzVariableContext;
        public readonly VariableContext<LockerContext> CustomizationLockerEzVariableContext;
        public readonly VariableContext<LockerContext> StyleGroupsLockerEzVariableContext;
        public readonly VariableContext<LockerContext> ClubLockerEzVariableContext;
        public readonly VariableContext<LockerContext> ShopButtonsLockerEzVariableContext;

        
        /// <summary>
        /// Boolean flags that views can bind to one at a time. The constructor sets none of them,
        /// so each starts at whatever Property&lt;bool&gt; holds by default.
        /// </summary>
        public Property<bool> IsNewAchievementsProperty { get; } = new Property<bool>();
        public Property<bool> IsTockensRefilledProperty { get; } = new Property<bool>();
        public Property<bool> IsNewCardsProperty { get; } = new Property<bool>();
        public Property<bool> IsMissionEndedProperty { get; } = new Property<bool>();
        public Property<bool> IsNewStylesProperty { get; } = new Property<bool>();
        public Property<bool> IsNewBetterCardProperty { get; } = new Property<bool>();
        /// <summary>
        /// The end timer is a string rather than a number, so whoever sets it must supply the text
        /// to display.
        /// </summary>
        public Property<bool> MkTowerStartedProperty { get; } = new Property<bool>();
        public Property<string> MkEndTimerProperty { get; } = new Property<string>();

        public Property<bool> IsLoggingInFBProperty { get; } = new Property<bool>();
        /// <summary>
        /// Backing store for RevenueUnused, which is exposed further down through
        /// RevenueUnusedProperty.
        /// </summary>
        private readonly Property<int> _privateRevenueUnusedProperty = new Property<int>();

        public Property<bool> IsPvpVisitedProperty { get; } = new Property<bool>();
        public Property<bool> IsClubVisitedProperty { get; } = new Property<bool>();
        /// <summary>
        /// Backing store for IsLeaderboardVisited. Unlike the Pvp and Club visited flags beside it,
        /// this one is a private field behind a getter, but it behaves the same way.
        /// </summary>
        private readonly Property<bool> _privateIsLeaderboardVisitedProperty = new Property<bool>();
        public Property<bool> IsCampaignButtonAnimatedProperty { get; } = new Property<bool>();

        /// <summary>
        /// CurrentLevel is an int Property, and nothing here checks its range.
        /// </summary>
        public Property<int> CurrentLevelProperty { get; } = new Property<int>();

        public Property<bool> IsStylesLockedProperty { get; } = new Property<bool>();
        /// <summary>
        /// Backing fields for the debug and session properties below. Each is created once and
        /// exposed only through a getter, so bindings cannot replace the instance.
        /// </summary>
        private readonly Property<bool> _privateIsDebugModeProperty = new Property<bool>();
        private readonly Property<bool> _privateOnlyPlayAvailableProperty = new Property<bool>();
        private readonly Property<string> _privatePlayerAttackSpeedProperty = new Property<string>();
        private readonly Property<string> _privateAIAttackSpeedProperty = new Property<string>();
        private readonly Property<string> _privateAIStateProperty = new Property<string>();
        private readonly Property<bool> _privateLoggedInProperty = new Property<bool>();
        private readonly Property<bool> _privateIsEditorProperty = new Property<bool>();
        
        
        /// <summary>
        /// Creates the six locker holders with a null initial value. The constructor sets no other
        /// state.
        /// </summary>
        public MainMenuContext()
        {
            PvpLockerEzVariableContext = new VariableContext<LockerContext>(null);
            TowerLockerEzVariableContext = new VariableContext<LockerContext>(null);
            CustomizationLockerEzVariableContext = new VariableContext<LockerContext>(null);
            StyleGroupsLockerEzVariableContext = new VariableContext<LockerContext>(null);
            ClubLockerEzVariableContext = new VariableContext<LockerContext>(null);
            ShopButtonsLockerEzVariableContext = new VariableContext<LockerContext>(null);
        }
        /// <summary>
        /// Required by IModelReference. It is set from outside and never read within this class.
        /// </summary>
        public object Model { get; set; }
        public Property<bool> IsDebugModeProperty
        {
            get { return _privateIsDebugModeProperty; }
        }
        
        /// <summary>
        /// Writing a typed wrapper calls SetValue on the same Property object that a view binds
        /// through the matching Property getter.
        /// </summary>
        public bool IsDebugMode
        {
            get { return IsDebugModeProperty.GetValue(); }
            set { IsDebugModeProperty.SetValue(value); }
        }
        public Property<bool> OnlyPlayAvailableProperty
        {
            get { return _privateOnlyPlayAvailableProperty; }
        }
        
        public bool OnlyPlayAvailable
        {
            get { return OnlyPlayAvailableProperty.GetValue(); }
            set { OnlyPlayAvailableProperty.SetValue(value); }
        }
        public Property<string> PlayerAttackSpeedProperty
        {
            get { return _privatePlayerAttackSpeedProperty; }
        }
        
        /// <summary>
        /// Attack speeds and AI state are stored as strings, so callers pass display text rather
        /// than numbers.
        /// </summary>
        public string PlayerAttackSpeed
        {
            get { return PlayerAttackSpeedProperty.GetValue(); }
            set { PlayerAttackSpeedProperty.SetValue(value); }
        }
        public Property<string> AIAttackSpeedProperty
        {
            get { return _privateAIAttackSpeedProperty; }
        }
        
        public string AIAttackSpeed
        {
            get { return AIAttackSpeedProperty.GetValue(); }
            set { AIAttackSpeedProperty.SetValue(value); }
        }
        public Property<string> AIStateProperty
        {
            get { return _privateAIStateProperty; }
        }
        
        public string AIState
        {
            get { return AIStateProperty.GetValue(); }
            set { AIStateProperty.SetValue(value); }
        }
        public Property<bool> LoggedInProperty
        {
            get { return _privateLoggedInProperty; }
        }
        
        public bool LoggedIn
        {
            get { return LoggedInProperty.GetValue(); }
            set { LoggedInProperty.SetValue(value); }
        }
        public Property<bool> IsEditorProperty
        {
            get { return _privateIsEditorProperty; }
        }
        
        public bool IsEditor
        {
            get { return IsEditorProperty.GetValue(); }
            set { IsEditorProperty.SetValue(value); }
        }
        /// <summary>
        /// Locker accessors read and replace the Value inside the holder. The holders start at
        /// null, so readers must handle a locker that has not been assigned.
        /// </summary>
        public LockerContext PvpLocker
        {
            get { return PvpLockerEzVariableContext.Value; }
            set { PvpLockerEzVariableContext.Value = value; }
        }
        public LockerContext TowerLocker
        {
            get { return TowerLockerEzVariableContext.Value; }
            set { TowerLockerEzVariableContext.Value = value; }
        }
        public LockerContext CustomizationLocker
        {
            get { return CustomizationLockerEzVariableContext.Value; }
            set { CustomizationLockerEzVariableContext.Value = value; }
        }
        public LockerContext StyleGroupsLocker
        {
            get { return StyleGroupsLockerEzVariableContext.Value; }
            set { StyleGroupsLockerEzVariableContext.Value = value; }
        }
        public LockerContext ClubLocker
        {
            get { return ClubLockerEzVariableContext.Value; }
            set { ClubLockerEzVariableContext.Value = value; }
        }
        public LockerContext ShopButtonsLocker
        {
            get { return ShopButtonsLockerEzVariableContext.Value; }
            set { ShopButtonsLockerEzVariableContext.Value = value; }
        }
        
        public bool IsNewAchievements
        {
            get { return IsNewAchievementsProperty.GetValue(); }
            set { IsNewAchievementsProperty.SetValue(value); }
        }
        
        public bool IsTockensRefilled
        {
            get { return IsTockensRefilledProperty.GetValue(); }
            set { IsTockensRefilledProperty.SetValue(value); }
        }
        
        public bool IsNewCards
        {
            get { return IsNewCardsProperty.GetValue(); }
            set { IsNewCardsProperty.SetValue(value); }
        }
        
        public bool IsMissionEnded
        {
            get { return IsMissionEndedProperty.GetValue(); }
            set { IsMissionEndedProperty.SetValue(value); }
        }
        
        public bool IsNewStyles
        {
            get { return IsNewStylesProperty.GetValue(); }
            set { IsNewStylesProperty.SetValue(value); }
        }
        
        public bool IsNewBetterCard
        {
            get { return IsNewBetterCardProperty.GetValue(); }
            set { IsNewBetterCardProperty.SetValue(value); }
        }
        
        public bool MkTowerStarted
        {
            get { return MkTowerStartedProperty.GetValue(); }
            set { MkTowerStartedProperty.SetValue(value); }
        }
        
        public string MkEndTimer
        {
            get { return MkEndTimerProperty.GetValue(); }
            set { MkEndTimerProperty.SetValue(value); }
        }
        
        public bool IsLoggingInFB
        {
            get { return IsLoggingInFBProperty.GetValue(); }
            set { IsLoggingInFBProperty.SetValue(value); }
        }
        public Property<int> RevenueUnusedProperty
        {
            get { return _privateRevenueUnusedProperty; }
        }
        
        /// <summary>
        /// An int counter with no bounds enforced here; a negative value is stored unchanged.
        /// </summary>
        public int RevenueUnused
        {
            get { return RevenueUnusedProperty.GetValue(); }
            set { RevenueUnusedProperty.SetValue(value); }
        }
        
        public bool IsPvpVisited
        {
            get { return IsPvpVisitedProperty.GetValue(); }
            set { IsPvpVisitedProperty.SetValue(value); }
        }
        
        public bool IsClubVisited
        {
            get { return IsClubVisitedProperty.GetValue(); }
            set { IsClubVisitedProperty.SetValue(value); }
        }
        public Property<bool> IsLeaderboardVisitedProperty
        {
            get { return _privateIsLeaderboardVisitedProperty; }
        }
        
        public bool IsLeaderboardVisited
        {
            get { return IsLeaderboardVisitedProperty.GetValue(); }
            set { IsLeaderboardVisitedProperty.SetValue(value); }
        }
        
        public bool IsCampaignButtonAnimated
        {
            get { return IsCampaignButtonAnimatedProperty.GetValue(); }
            set { IsCampaignButtonAnimatedProperty.SetValue(value); }
        }
        
        public int CurrentLevel
        {
            get { return CurrentLevelProperty.GetValue(); }
            set { CurrentLevelProperty.SetValue(value); }
        }
        
        public bool IsStylesLocked
        {
            get { return IsStylesLockedProperty.GetValue(); }
            set { IsStylesLockedProperty.SetValue(value); }
        }
    }
}
