/*
 * Bindable view model for the rating prompt, holding the positive-rating and buttons-enabled
 * flags. Model is set once in the constructor to the owning screen, so bound methods resolve
 * against it.
 */
using UiData;

namespace Fencing
{
    public class RatingScreenContext : Context, IModelReference
    {
        public RatingScreenContext(object model)
        {
            Model = model;
        }

        public object Model { get; private set; }

        /// <summary>
        /// Set by the screen when at least four stars are active.
        /// </summary>
        private readonly Property<bool> _privateIsRatingPositiveProperty = new Property<bool>(false);

        /// <summary>
        /// True while any star toggle is on.
        /// </summary>
        private readonly Property<bool> _privateIsButtonsAvailableProperty = new Property<bool>(false);

        public Property<bool> IsRatingPositiveProperty
        {
            get { return _privateIsRatingPositiveProperty; }
        }

        public bool IsRatingPositive
        {
            get { return IsRatingPositiveProperty.GetValue(); }
            set { IsRatingPositiveProperty.SetValue(value); }
        }

        public Property<bool> IsButtonsAvailableProperty
        {
            get { return _privateIsButtonsAvailableProperty; }
        }

        public bool IsButtonsAvailable
        {
            get { return IsButtonsAvailableProperty.GetValue(); }
            set { IsButtonsAvailableProperty.SetValue(value); }
        }
    }
}
