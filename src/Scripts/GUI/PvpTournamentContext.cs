/*
 * Bindable view model for the PvP tournament screen. It holds two player collections, the number
 * of fights remaining, a formatted countdown string and a progress value. Each value is exposed as
 * a Property object for UI binding and as a typed accessor that reads or writes through that
 * object. Model points back at the owning screen so bound methods are routed to it.
 */
using UiData;

namespace Fencing
{
    public class PvpTournamentContext : Context, IModelReference
    {
        private readonly Collection<PvpTournamentPlayerContext> _privatePlayers = new Collection<PvpTournamentPlayerContext>(false);
        /// <summary>
        /// Holds the subset of Players chosen as opponents. The screen adds the same context
        /// objects to both collections, so a change to one entry shows in both.
        /// </summary>
        private readonly Collection<PvpTournamentPlayerContext> _privateOpponents = new Collection<PvpTournamentPlayerContext>(false);
        private readonly Property<int> _privateFightsRemainProperty = new Property<int>(false);
        private readonly Property<string> _privateRemainTimeProperty = new Property<string>(false);
        /// <summary>
        /// Set every frame from the tournament module's progress value.
        /// </summary>
        private readonly Property<float> _privateTimeProgressProperty = new Property<float>(false);
        
        public Collection<PvpTournamentPlayerContext> Players
        {
            get { return _privatePlayers; }
        }

        public Collection<PvpTournamentPlayerContext> Opponents
        {
            get { return _privateOpponents; }
        }
        
        public Property<int> FightsRemainProperty
        {
            get { return _privateFightsRemainProperty; }
        }
        
        public int FightsRemain
        {
            get { return FightsRemainProperty.GetValue(); }
            set { FightsRemainProperty.SetValue(value); }
        }
        
        public Property<string> RemainTimeProperty
        {
            get { return _privateRemainTimeProperty; }
        }
        
        public string RemainTime
        {
            get { return RemainTimeProperty.GetValue(); }
            set { RemainTimeProperty.SetValue(value); }
        }
        
        public Property<float> TimeProgressProperty
        {
            get { return _privateTimeProgressProperty; }
        }
        
        public float TimeProgress
        {
            get { return TimeProgressProperty.GetValue(); }
            set { TimeProgressProperty.SetValue(value); }
        }

        public object Model { get; set; }
    }
}
