using System;
using Fencing.UI.Cards;
using UiData;

namespace Fencing
{
    /// <summary>
    /// Bindable context for one reward card. It carries the main card and the optional upgrade card
    /// view models, flags for which animation to play, and a selection state that is mirrored onto
    /// the main card. Model and CardModel both hold the RewardCardModel passed to the constructor.
    /// </summary>
    public class RewardCardContext : Context, IModelReference
    {
        public Property<bool> SelectedProperty { get; } = new Property<bool>();

        protected Property<CardContext> MainCardProperty { get; } = new Property<CardContext>();
        
        public Property<bool> IsPlayUpgradeProperty { get; } = new Property<bool>();
        public Property<bool> IsPlayNewProperty { get; } = new Property<bool>();

        protected Property<CardContext> UpgradeCardProperty { get; } = new Property<CardContext>();
        
        private readonly Property<bool> _privateAnimatedProperty = new Property<bool>();

        /// <summary>
        /// Raised with this context each time Selected changes from false to true.
        /// </summary>
        public event Action<RewardCardContext> EventSelected;
        
        public bool Selected
        {
            get { return SelectedProperty.GetValue(); }
            set
            {
                // This is true when the new value differs from the stored one. Together with
                // value, it limits the event to an actual false-to-true change, so setting true
                // twice raises it once.
                var wasSelectedEarlier = (value != SelectedProperty.GetValue());
                var selectEvent = wasSelectedEarlier && value;
                SelectedProperty.SetValue(value);
                
                // MainCard must be assigned before Selected is set, otherwise this throws a
                // NullReferenceException. RewardCardModel assigns it in its constructor.
                MainCard.Selected = value;

                // The event fires after the property and the main card are updated, so handlers
                // see the new state.
                if (selectEvent)
                {
                    OnEventSelected(this);
                }
            }
        }

        public CardContext MainCard
        {
            get { return MainCardProperty.GetValue(); }
            set { MainCardProperty.SetValue(value); }
        }
        
        public virtual bool IsPlayUpgrade
        {
            get { return IsPlayUpgradeProperty.GetValue(); }
            set { IsPlayUpgradeProperty.SetValue(value); }
        }

        public virtual bool IsPlayNew
        {
            get { return IsPlayNewProperty.GetValue(); }
            set { IsPlayNewProperty.SetValue(value); }
        }

        public CardContext UpgradeCard
        {
            get { return UpgradeCardProperty.GetValue(); }
            set { UpgradeCardProperty.SetValue(value); }
        }
        
        public Property<bool> AnimatedProperty { get { return _privateAnimatedProperty; } }
        public bool Animated { get { return AnimatedProperty.GetValue(); } set { AnimatedProperty.SetValue(value); } }

        public RewardCardModel CardModel
        {
            get;
        }

        /// <summary>
        /// This forwards to the main card's count bar flag and has no storage of its own, so it
        /// also needs MainCard to be set.
        /// </summary>
        public bool ShowProgress
        {
            get { return MainCard.IsShowCardsCountBar; }
            set { MainCard.IsShowCardsCountBar = value; }
        }

        public RewardCardContext(RewardCardModel model)
        {
            Model = model;
            CardModel = model;
        }

        public object Model { get; }

        protected virtual void OnEventSelected(RewardCardContext obj)
        {
            EventSelected?.Invoke(obj);
        }
    }
}
