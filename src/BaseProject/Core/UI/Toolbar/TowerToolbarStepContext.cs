/*
 * Builds the bindable state for one tower step button on a toolbar and passes clicks back to its
 * owning screen. The constructor injects dependencies and looks up the step's definition by StepId
 * to fill the slider range. It then derives the button image and the effect flag from the step's
 * passed and revenue state. Each public value wraps a Property, so setting it goes through
 * SetValue and reaches bound views.
 */
using PestelLib.SharedLogic;
using S;
using UiData;
using UnityDI;

namespace Fencing
{
    public class TowerToolbarStepContext : Context
    {
        [Dependency] private SharedLogicCore _sharedLogicCore;
        public Property<int> MinSliderValueProperty { get; } = new Property<int>();
        public Property<int> MaxSliderValueProperty { get; } = new Property<int>();
        public Property<string> ButtonImageProperty { get; } = new Property<string>();
        public Property<bool> IsShowEffectProperty { get; } = new Property<bool>();
        public string Id;
        
        private readonly LeaderboardScreen _model;
        
        public TowerToolbarStepContext(LeaderboardScreen model, TowerStep stepState)
        {
            // Must run first, because the injected _sharedLogicCore is read on the following
            // lines.
            ContainerHolder.Container.BuildUp(this);
            _model = model;
            Id = stepState.StepId;
            MinSliderValue = _sharedLogicCore.Defs.TowerStepDefsById[stepState.StepId].LeftBorder;
            MaxSliderValue = _sharedLogicCore.Defs.TowerStepDefsById[stepState.StepId].RightBorder;
            // There are three cases. A step not yet passed gives StepNotPassed and leaves
            // IsShowEffect unset. A passed step with revenue not yet taken gives RevenueNotGiven
            // and turns the effect on. A passed step with revenue taken gives RevenueGiven and
            // turns the effect off.
            if (!stepState.IsPassed)
                ButtonImage = "StepNotPassed";
            else
            {
                ButtonImage = !stepState.IsRevenueGetted ? "RevenueNotGiven" : "RevenueGiven";

                IsShowEffect = !stepState.IsRevenueGetted;
            }
        }
        public int MinSliderValue
        {
            get { return MinSliderValueProperty.GetValue(); }
            set { MinSliderValueProperty.SetValue(value); }
        }
        public int MaxSliderValue
        {
            get { return MaxSliderValueProperty.GetValue(); }
            set { MaxSliderValueProperty.SetValue(value); }
        }
        public string ButtonImage
        {
            get { return ButtonImageProperty.GetValue(); }
            set { ButtonImageProperty.SetValue(value); }
        }
        public bool IsShowEffect
        {
            get { return IsShowEffectProperty.GetValue(); }
            set { IsShowEffectProperty.SetValue(value); }
        }
        [BindableMethod]
        public void OpenPopup()
        {
            // Passes this context itself, so the screen can read Id to learn which step was
            // clicked.
            _model.OpenPopup(this);
        }
    }
}
