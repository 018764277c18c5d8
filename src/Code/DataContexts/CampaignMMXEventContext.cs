/*
 * Bindable state for a single campaign event: identity and names, art, prize, unlock and progress
 * flags, costs, dropped card slots and animation fields. Each value is held in a Property or
 * Collection and exposed twice, as that object for UI binding and as a get/set wrapper through it.
 * NewLevelUnlockedAction drives the Locked, Opened, Passed, JustUnlocked and AnimationState fields
 * of two events during the unlock sequence, and it reads IsLadder to choose between its animation
 * codes.
 */
using UiData;

namespace Fencing
{
    public class CampaignMMXEventContext : Context, IModelReference
    {
        /// <summary>
        /// Id, EventCampaignSection, Opened, Locked, IsLadder, OpponentStyleName, StyleIcon,
        /// EventState and DisplayName use fields without readonly. No code in this class reassigns
        /// them, so each accessor returns one Property object for the context's lifetime.
        /// </summary>
        private Property<string> _privateIdProperty = new Property<string>();
        /// <summary>
        /// Name and EventName are separate strings, as is DisplayName further down, and none of
        /// them is derived from another here.
        /// </summary>
        private readonly Property<string> _privateNameProperty = new Property<string>();
        private readonly Property<string> _privateEventNameProperty = new Property<string>();
        private readonly Property<string> _privateIconProperty = new Property<string>();
        private Property<S.CampaignSection> _privateEventCampaignSectionProperty = new Property<S.CampaignSection>();
        private readonly Property<string> _privateBackgroundProperty = new Property<string>();
        /// <summary>
        /// Prize and PrizeExp are ints that start at the int default, and the prize item's icon and
        /// description are held as strings alongside them.
        /// </summary>
        private readonly Property<int> _privatePrizeProperty = new Property<int>();
        private readonly Property<int> _privatePrizeExpProperty = new Property<int>();
        private readonly Property<string> _privatePrizeItemIconProperty = new Property<string>();
        private readonly Property<string> _privatePrizeItemDescProperty = new Property<string>();
        /// <summary>
        /// Passed, Opened, Locked, Skill and Rotation pass true to the Property constructor, while
        /// the other properties use the parameterless form; the effect of that argument is defined
        /// by Property.
        /// </summary>
        private readonly Property<bool> _privatePassedProperty = new Property<bool>(true);
        private Property<bool> _privateOpenedProperty = new Property<bool>(true);
        private Property<bool> _privateLockedProperty = new Property<bool>(true);
        private Property<bool> _privateIsLadderProperty = new Property<bool>();
        private Property<string> _privateOpponentStyleNameProperty = new Property<string>();
        private Property<string> _privateStyleIconProperty = new Property<string>();
        /// <summary>
        /// Step, Stage, LevelToUnlock and EnergyCost are plain ints stored as set, and this class
        /// does no range checks on them.
        /// </summary>
        private readonly Property<int> _privateStepProperty = new Property<int>();
        private readonly Property<int> _privateStageProperty = new Property<int>();
        private readonly Property<int> _privateLevelToUnlockProperty = new Property<int>();
        private readonly Property<int> _privateEnergyCostProperty = new Property<int>();
        private Property<S.EventState> _privateEventStateProperty = new Property<S.EventState>();
        /// <summary>
        /// Dropped card slots live in one Collection created here; because the field is readonly
        /// and the getter returns it, its contents are changed in place through DropCardsSlots.
        /// </summary>
        private readonly Collection<DropedCardSlotContext> _privateDropCardsSlots = new Collection<DropedCardSlotContext>();
        private readonly Property<bool> _privateSelectedProperty = new Property<bool>();
        private readonly Property<string> _privateDescriptionProperty = new Property<string>();
        private readonly Property<bool> _privatePVPProperty = new Property<bool>();
        /// <summary>
        /// Skill is stored apart from its localized text in SkillLocalized, and setting one does
        /// not update the other.
        /// </summary>
        private readonly Property<int> _privateSkillProperty = new Property<int>(true);
        private readonly Property<string> _privateSkillLocalizedProperty = new Property<string>();
        private readonly Property<bool> _privateLoadingProperty = new Property<bool>();
        private readonly Property<bool> _privateIsNewProperty = new Property<bool>();
        /// <summary>
        /// OldIcon is an independent string, and nothing here copies Icon into it.
        /// </summary>
        private readonly Property<string> _privateOldIconProperty = new Property<string>();
        private readonly Property<bool> _privateIsFirstTimeOpenProperty = new Property<bool>();
        private readonly Property<bool> _privateIsDebugUIProperty = new Property<bool>();
        private Property<string> _privateDisplayNameProperty = new Property<string>();
        private readonly Property<bool> _privateJustUnlockedProperty = new Property<bool>();
        private readonly Property<bool> _privateJustCompletedProperty = new Property<bool>();
        private readonly Property<int> _privateAnimationStateProperty = new Property<int>();
        private readonly Property<int> _privateRotationProperty = new Property<int>(true);

        /// <summary>
        /// Only the model reference is stored here; every property keeps its initial Property value
        /// until a caller fills it.
        /// </summary>
        public CampaignMMXEventContext(object model)
        {
            Model = model;
        }

        public object Model { get; private set; }

        public Property<string> IdProperty { get { return _privateIdProperty; } }
        public string Id { get { return IdProperty.GetValue(); } set { IdProperty.SetValue(value); } }

        public Property<string> NameProperty { get { return _privateNameProperty; } }
        public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

        public Property<string> EventNameProperty { get { return _privateEventNameProperty; } }
        public string EventName { get { return EventNameProperty.GetValue(); } set { EventNameProperty.SetValue(value); } }

        public Property<string> IconProperty { get { return _privateIconProperty; } }
        public string Icon { get { return IconProperty.GetValue(); } set { IconProperty.SetValue(value); } }

        public Property<S.CampaignSection> EventCampaignSectionProperty { get { return _privateEventCampaignSectionProperty; } }
        public S.CampaignSection EventCampaignSection { get { return EventCampaignSectionProperty.GetValue(); } set { EventCampaignSectionProperty.SetValue(value); } }

        public Property<string> BackgroundProperty { get { return _privateBackgroundProperty; } }
        public string Background { get { return BackgroundProperty.GetValue(); } set { BackgroundProperty.SetValue(value); } }

        public Property<int> PrizeProperty { get { return _privatePrizeProperty; } }
        public int Prize { get { return PrizeProperty.GetValue(); } set { PrizeProperty.SetValue(value); } }

        public Property<int> PrizeExpProperty { get { return _privatePrizeExpProperty; } }
        public int PrizeExp { get { return PrizeExpProperty.GetValue(); } set { PrizeExpProperty.SetValue(value); } }

        public Property<string> PrizeItemIconProperty { get { return _privatePrizeItemIconProperty; } }
        public string PrizeItemIcon { get { return PrizeItemIconProperty.GetValue(); } set { PrizeItemIconProperty.SetValue(value); } }

        public Property<string> PrizeItemDescProperty { get { return _privatePrizeItemDescProperty; } }
        public string PrizeItemDesc { get { return PrizeItemDescProperty.GetValue(); } set { PrizeItemDescProperty.SetValue(value); } }

        /// <summary>
        /// During an unlock sequence, the event just beaten is first set to Passed false with
        /// Opened true, then set back to Passed true with Opened false once the scroll tween ends.
        /// </summary>
        public Property<bool> PassedProperty { get { return _privatePassedProperty; } }
        public bool Passed { get { return PassedProperty.GetValue(); } set { PassedProperty.SetValue(value); } }

        /// <summary>
        /// Opened is true for the just-completed event while the unlock animation plays, and it is
        /// set to true for the newly unlocked event once its delayed final state is applied.
        /// </summary>
        public Property<bool> OpenedProperty { get { return _privateOpenedProperty; } }
        public bool Opened { get { return OpenedProperty.GetValue(); } set { OpenedProperty.SetValue(value); } }

        /// <summary>
        /// NewLevelUnlockedAction sets the newly unlocked event to Locked true as soon as the
        /// action is constructed. It clears that flag, together with Opened true and Passed false,
        /// two seconds after the animation completes, so the event looks locked while earlier
        /// queued actions and the tween run.
        /// </summary>
        public Property<bool> LockedProperty { get { return _privateLockedProperty; } }
        public bool Locked { get { return LockedProperty.GetValue(); } set { LockedProperty.SetValue(value); } }

        /// <summary>
        /// NewLevelUnlockedAction reads this to pick the boss animation codes instead of the
        /// campaign ones.
        /// </summary>
        public Property<bool> IsLadderProperty { get { return _privateIsLadderProperty; } }
        public bool IsLadder { get { return IsLadderProperty.GetValue(); } set { IsLadderProperty.SetValue(value); } }

        public Property<string> OpponentStyleNameProperty { get { return _privateOpponentStyleNameProperty; } }
        public string OpponentStyleName { get { return OpponentStyleNameProperty.GetValue(); } set { OpponentStyleNameProperty.SetValue(value); } }

        public Property<string> StyleIconProperty { get { return _privateStyleIconProperty; } }
        public string StyleIcon { get { return StyleIconProperty.GetValue(); } set { StyleIconProperty.SetValue(value); } }

        public Property<int> StepProperty { get { return _privateStepProperty; } }
        public int Step { get { return StepProperty.GetValue(); } set { StepProperty.SetValue(value); } }

        public Property<int> StageProperty { get { return _privateStageProperty; } }
        public int Stage { get { return StageProperty.GetValue(); } set { StageProperty.SetValue(value); } }

        public Property<int> LevelToUnlockProperty { get { return _privateLevelToUnlockProperty; } }
        public int LevelToUnlock { get { return LevelToUnlockProperty.GetValue(); } set { LevelToUnlockProperty.SetValue(value); } }

        public Property<int> EnergyCostProperty { get { return _privateEnergyCostProperty; } }
        public int EnergyCost { get { return EnergyCostProperty.GetValue(); } set { EnergyCostProperty.SetValue(value); } }

        public Property<S.EventState> EventStateProperty { get { return _privateEventStateProperty; } }
        public S.EventState EventState { get { return EventStateProperty.GetValue(); } set { EventStateProperty.SetValue(value); } }

        public Collection<DropedCardSlotContext> DropCardsSlots { get { return _privateDropCardsSlots; } }

        /// <summary>
        /// This per-event selection flag is separate from CampaignMMXContext.SelectedEvent, and
        /// nothing here keeps the two in step.
        /// </summary>
        public Property<bool> SelectedProperty { get { return _privateSelectedProperty; } }
        public bool Selected { get { return SelectedProperty.GetValue(); } set { SelectedProperty.SetValue(value); } }

        public Property<string> DescriptionProperty { get { return _privateDescriptionProperty; } }
        public string Description { get { return DescriptionProperty.GetValue(); } set { DescriptionProperty.SetValue(value); } }

        public Property<bool> PVPProperty { get { return _privatePVPProperty; } }
        public bool PVP { get { return PVPProperty.GetValue(); } set { PVPProperty.SetValue(value); } }

        public Property<int> SkillProperty { get { return _privateSkillProperty; } }
        public int Skill { get { return SkillProperty.GetValue(); } set { SkillProperty.SetValue(value); } }

        public Property<string> SkillLocalizedProperty { get { return _privateSkillLocalizedProperty; } }
        public string SkillLocalized { get { return SkillLocalizedProperty.GetValue(); } set { SkillLocalizedProperty.SetValue(value); } }

        public Property<bool> LoadingProperty { get { return _privateLoadingProperty; } }
        public bool Loading { get { return LoadingProperty.GetValue(); } set { LoadingProperty.SetValue(value); } }

        public Property<bool> IsNewProperty { get { return _privateIsNewProperty; } }
        public bool IsNew { get { return IsNewProperty.GetValue(); } set { IsNewProperty.SetValue(value); } }

        public Property<string> OldIconProperty { get { return _privateOldIconProperty; } }
        public string OldIcon { get { return OldIconProperty.GetValue(); } set { OldIconProperty.SetValue(value); } }

        public Property<bool> IsFirstTimeOpenProperty { get { return _privateIsFirstTimeOpenProperty; } }
        public bool IsFirstTimeOpen { get { return IsFirstTimeOpenProperty.GetValue(); } set { IsFirstTimeOpenProperty.SetValue(value); } }
        
        public Property<bool> IsDebugUIProperty { get { return _privateIsDebugUIProperty; } }
        public bool IsDebugUI { get { return IsDebugUIProperty.GetValue(); } set { IsDebugUIProperty.SetValue(value); } }

        public Property<string> DisplayNameProperty { get { return _privateDisplayNameProperty; } }
        public string DisplayName { get { return DisplayNameProperty.GetValue(); } set { DisplayNameProperty.SetValue(value); } }

        /// <summary>
        /// NewLevelUnlockedAction sets this to true on the completed event when its unlock
        /// animation starts, and nothing in that action sets it back to false.
        /// </summary>
        public Property<bool> JustUnlockedProperty { get { return _privateJustUnlockedProperty; } }
        public bool JustUnlocked { get { return JustUnlockedProperty.GetValue(); } set { JustUnlockedProperty.SetValue(value); } }
        
        /// <summary>
        /// This flag is independent of JustUnlocked and Passed and is not derived from them here.
        /// </summary>
        public Property<bool> JustCompletedProperty { get { return _privateJustCompletedProperty; } }
        public bool JustCompleted { get { return JustCompletedProperty.GetValue(); } set { JustCompletedProperty.SetValue(value); } }

        /// <summary>
        /// NewLevelUnlockedAction writes its codes here: 1 or 4 marks a completed regular or ladder
        /// event, 2 or 3 marks an opened regular or ladder event, and 0 resets the state
        /// afterwards.
        /// </summary>
        public Property<int> AnimationStateProperty { get { return _privateAnimationStateProperty; } }
        public int AnimationState { get { return AnimationStateProperty.GetValue(); } set { AnimationStateProperty.SetValue(value); } }

        /// <summary>
        /// Rotation is a plain int, and this class applies no unit or range to it.
        /// </summary>
        public Property<int> RotationProperty { get { return _privateRotationProperty; } }
        public int Rotation { get { return RotationProperty.GetValue(); } set { RotationProperty.SetValue(value); } }
    }
}
