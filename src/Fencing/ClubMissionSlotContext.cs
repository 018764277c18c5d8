/*
 * Bindable view model for one club mission slot: slot id, locker level, whether a mission is
 * assigned, a color string and the assigned mission's context. Each scalar lives in a Property<T>
 * that is exposed both as the property object for binding and as a plain get/set wrapper that
 * calls GetValue and SetValue.
 */
using UiData;

namespace Fencing
{
    public class ClubMissionSlotContext : Context
    {
        private readonly Property<int> _privateSlotIdProperty = new Property<int>(false);
        private readonly Property<int> _privateLevelLockerProperty = new Property<int>(false);
        private readonly Property<bool> _privateIsMissionAssignedProperty = new Property<bool>(false);
        private readonly Property<string> _privateColorProperty = new Property<string>(false);
        /// <summary>
        /// Holds the nested mission context; it starts as null, so an empty slot exposes no
        /// mission, and the Mission accessor reads and writes its Value.
        /// </summary>
        public readonly VariableContext<ClubMissionContext> MissionEzVariableContext = new VariableContext<ClubMissionContext>(null);

        public Property<int> SlotIdProperty { get { return _privateSlotIdProperty; } }
        public int SlotId { get { return SlotIdProperty.GetValue(); } set { SlotIdProperty.SetValue(value); } }
        public Property<int> LevelLockerProperty { get { return _privateLevelLockerProperty; } }
        public int LevelLocker { get { return LevelLockerProperty.GetValue(); } set { LevelLockerProperty.SetValue(value); } }
        public Property<bool> IsMissionAssignedProperty { get { return _privateIsMissionAssignedProperty; } }
        public bool IsMissionAssigned { get { return IsMissionAssignedProperty.GetValue(); } set { IsMissionAssignedProperty.SetValue(value); } }
        public Property<string> ColorProperty { get { return _privateColorProperty; } }
        public string Color { get { return ColorProperty.GetValue(); } set { ColorProperty.SetValue(value); } }
        public ClubMissionContext Mission { get { return MissionEzVariableContext.Value; } set { MissionEzVariableContext.Value = value; } }
    }
}
