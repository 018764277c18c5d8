namespace Fencing
{
    using global::UiData;
    using System; 
    
    
    // PvpContext class for PvpScreen data
    public class PvpContext : Context, IModelReference
    {
        
        /// <summary>
        /// Readonly collections: Quests and Steps always return the same instances, so callers
        /// change their contents rather than replace them.
        /// </summary>
        private readonly Collection<QuestContext> _privateQuests = new Collection<QuestContext>(false);
        
        private readonly Collection<PvpStepContext> _privateSteps = new Collection<PvpStepContext>(false);
        
        private readonly Property<string> _privateRemainTimeProperty = new Property<string>(false);
        
        private readonly Property<int> _privateRatingProperty = new Property<int>(false);
        
        private readonly Property<string> _privateTournamentNameProperty = new Property<string>(false);
        
        private readonly Property<bool> _privateIsDebugUIProperty = new Property<bool>(false);
        
        /// <summary>
        /// The model is kept as passed, null included, and cannot be reassigned because the setter
        /// is private.
        /// </summary>
        public PvpContext(object model)
        {
            Model = model;
        }
        
        // reference to respective model
        public object Model
        {
            get;
            private set;
        }

        public Collection<QuestContext> Quests
        {
            get
            {
                return this._privateQuests;
            }
        }
        
        public Collection<PvpStepContext> Steps
        {
            get
            {
                return this._privateSteps;
            }
        }

        // property String RemainTime to get and set name
        public Property<string> RemainTimeProperty
        {
            get
            {
                // The remaining time is held as ready-to-show text, not as a number.
                return this._privateRemainTimeProperty;
            }
        }
        
        // property String RemainTime to get and set value
        public string RemainTime
        {
            get
            {
                return this.RemainTimeProperty.GetValue();
            }
            set
            {
                this.RemainTimeProperty.SetValue(value);
            }
        }
        
        // property Int32 Rating to get and set name
        public Property<int> RatingProperty
        {
            get
            {
                // Shares one Property instance with the Rating value accessor below.
                return this._privateRatingProperty;
            }
        }
        
        // property Int32 Rating to get and set value
        public int Rating
        {
            get
            {
                return this.RatingProperty.GetValue();
            }
            set
            {
                this.RatingProperty.SetValue(value);
            }
        }
        
        // property String TournamentName to get and set name
        public Property<string> TournamentNameProperty
        {
            get
            {
                return this._privateTournamentNameProperty;
            }
        }
        
        // property String TournamentName to get and set value
        public string TournamentName
        {
            get
            {
                return this.TournamentNameProperty.GetValue();
            }
            set
            {
                this.TournamentNameProperty.SetValue(value);
            }
        }
        
        // property Boolean IsDebugUI to get and set name
        public Property<bool> IsDebugUIProperty
        {
            get
            {
                // A plain flag on the context; nothing in this class sets it.
                return this._privateIsDebugUIProperty;
            }
        }
        
        // property Boolean IsDebugUI to get and set value
        public bool IsDebugUI
        {
            get
            {
                return this.IsDebugUIProperty.GetValue();
            }
            set
            {
                this.IsDebugUIProperty.SetValue(value);
            }
        }
    }
}
