using UiData;

namespace Fencing
{
    // The view model of a sportsman in battle: name, points (and the battle's points limit), focus.
    public class SportsmanContext : Context
    {
        public Property<string> NameProperty { get; } = new Property<string>();

        public string Name
        {
            get { return NameProperty.GetValue(); }
            set { NameProperty.SetValue(value); }
        }

        public Property<int> PointsProperty { get; } = new Property<int>();

        public int Points
        {
            get { return PointsProperty.GetValue(); }
            set { PointsProperty.SetValue(value); }
        }

        public Property<int> MaxPointsProperty { get; } = new Property<int>();

        public int MaxPoints
        {
            get { return MaxPointsProperty.GetValue(); }
            set { MaxPointsProperty.SetValue(value); }
        }

        public Property<bool> IsInFocusTutorialProperty { get; } = new Property<bool>();

        public bool IsInFocusTutorial
        {
            get { return IsInFocusTutorialProperty.GetValue(); }
            set { IsInFocusTutorialProperty.SetValue(value); }
        }

        public VariableContext<SportsmanFocusContext> FocusEzVariableContext { get; } = new VariableContext<SportsmanFocusContext>();

        public SportsmanFocusContext Focus
        {
            get { return FocusEzVariableContext.Value; }
            set { FocusEzVariableContext.Value = value; }
        }
    }
}
