/*
 * Per-player row for the tournament lists, built once per participant by the screen from
 * tournament data and social profile data. Each displayed field is a Property wrapped by a typed
 * accessor, so setting the accessor goes through the binding object. UserId is a plain field
 * carrying the identity that the screen hands to the mediator when an opponent is selected.
 */
using UiData;

namespace Fencing
{
    public class PvpTournamentPlayerContext : Context
    {
        /// <summary>
        /// Plain field, not bound, so changing it never notifies the UI. It serves to identify the
        /// player, for example as the current opponent id.
        /// </summary>
        public int UserId = 0;
        private readonly Property<string> _privateNameProperty = new Property<string>(false);
        private readonly Property<string> _privateIconProperty = new Property<string>(false);
        private readonly Property<int> _privateRatingProperty = new Property<int>(false);
        private readonly Property<string> _privateDivisionIconProperty = new Property<string>(false);
        /// <summary>
        /// Rank starting at 1 after the screen sorts all players by rating, highest first.
        /// OrderByDescending is stable, so tied players keep their original order.
        /// </summary>
        private readonly Property<int> _privatePositionProperty = new Property<int>(false);
        /// <summary>
        /// True for players whose index appears in the tournament's opponent list.
        /// </summary>
        private readonly Property<bool> _privateChosenProperty = new Property<bool>(false);
        /// <summary>
        /// True when UserId equals the local user's id.
        /// </summary>
        private readonly Property<bool> _privateIsMainPlayerProperty = new Property<bool>(false);
        
        public Property<string> NameProperty
        {
            get { return _privateNameProperty; }
        }
        
        public string Name
        {
            get { return NameProperty.GetValue(); }
            set { NameProperty.SetValue(value); }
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
        
        public Property<int> RatingProperty
        {
            get { return _privateRatingProperty; }
        }
        
        public int Rating
        {
            get { return RatingProperty.GetValue(); }
            set { RatingProperty.SetValue(value); }
        }
        
        public Property<string> DivisionIconProperty
        {
            get { return _privateDivisionIconProperty; }
        }
        
        public string DivisionIcon
        {
            get { return DivisionIconProperty.GetValue(); }
            set { DivisionIconProperty.SetValue(value); }
        }
        
        public Property<int> PositionProperty
        {
            get { return _privatePositionProperty; }
        }
        
        public int Position
        {
            get { return PositionProperty.GetValue(); }
            set { PositionProperty.SetValue(value); }
        }
        
        public Property<bool> ChosenProperty
        {
            get { return _privateChosenProperty; }
        }
        
        public bool Chosen
        {
            get { return ChosenProperty.GetValue(); }
            set { ChosenProperty.SetValue(value); }
        }
        
        public Property<bool> IsMainPlayerProperty
        {
            get { return _privateIsMainPlayerProperty; }
        }
        
        public bool IsMainPlayer
        {
            get { return IsMainPlayerProperty.GetValue(); }
            set { IsMainPlayerProperty.SetValue(value); }
        }
    }
}
