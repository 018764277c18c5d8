/*
 * Holds the bindable data for one PvP opponent. Each scalar value lives in a private
 * UiData.Property field and is exposed twice: as the Property object itself and as a typed
 * property that reads and writes through GetValue and SetValue. The action entries live in a
 * collection that SetActionsBySettingDef fills from an AI settings def and a list of battle action
 * defs. The object given to the constructor is kept as Model and cannot be replaced afterwards.
 */
namespace Fencing
{
    using System.Collections.Generic; 
    using System; 
    using System.Linq;
    using UiData;
    
    
    // PvpOpponentContext class for PvpOpponent data
    public class PvpOpponentContext : global::UiData.Context, global::UiData.IModelReference
    {
        
        /// <summary>
        /// Readonly, so each XProperty getter hands out the same Property object for the context's
        /// whole life.
        /// </summary>
        private readonly UiData.Property<string> _privateNameProperty = new UiData.Property<string>(false);
        
        private readonly UiData.Property<bool> _privateFacebookOpponentProperty = new UiData.Property<bool>(false);
        
        private readonly UiData.Property<string> _privateIdProperty = new UiData.Property<string>(false);
        
        private readonly UiData.Property<RevenueContext> _privateRevenueProperty = new UiData.Property<RevenueContext>(false);
        
        /// <summary>
        /// Has no typed value wrapper; callers change it through the Actions collection itself, as
        /// SetActionsBySettingDef does.
        /// </summary>
        private readonly UiData.Collection<PvpOpponentActionContext> _privateActions = new UiData.Collection<PvpOpponentActionContext>(false);
        
        private readonly UiData.Property<float> _privatePowerProperty = new UiData.Property<float>(false);
        
        /// <summary>
        /// Model is assigned only here, since its setter is private.
        /// </summary>
        public PvpOpponentContext(object model)
        {
            this.Model = model;
        }
        
        // property String Name to get and set name
        public UiData.Property<string> NameProperty
        {
            get
            {
                return this._privateNameProperty;
            }
        }
        
        // property String Name to get and set value
        public string Name
        {
            get
            {
                return this.NameProperty.GetValue();
            }
            set
            {
                this.NameProperty.SetValue(value);
            }
        }
        
        // property Boolean FacebookOpponent to get and set name
        public UiData.Property<bool> FacebookOpponentProperty
        {
            get
            {
                return this._privateFacebookOpponentProperty;
            }
        }
        
        // property Boolean FacebookOpponent to get and set value
        public bool FacebookOpponent
        {
            get
            {
                return this.FacebookOpponentProperty.GetValue();
            }
            set
            {
                this.FacebookOpponentProperty.SetValue(value);
            }
        }
        
        // property String Id to get and set name
        public UiData.Property<string> IdProperty
        {
            get
            {
                return this._privateIdProperty;
            }
        }
        
        // property String Id to get and set value
        public string Id
        {
            get
            {
                return this.IdProperty.GetValue();
            }
            set
            {
                this.IdProperty.SetValue(value);
            }
        }
        
        // property RevenueContext Revenue to get and set name
        public UiData.Property<RevenueContext> RevenueProperty
        {
            get
            {
                return this._privateRevenueProperty;
            }
        }
        
        // property RevenueContext Revenue to get and set value
        public RevenueContext Revenue
        {
            get
            {
                return this.RevenueProperty.GetValue();
            }
            set
            {
                this.RevenueProperty.SetValue(value);
            }
        }
        
        // List Actions
        public UiData.Collection<PvpOpponentActionContext> Actions
        {
            get
            {
                return this._privateActions;
            }
        }
        
        // property Single Power to get and set name
        public UiData.Property<float> PowerProperty
        {
            get
            {
                return this._privatePowerProperty;
            }
        }
        
        // property Single Power to get and set value
        public float Power
        {
            get
            {
                return this.PowerProperty.GetValue();
            }
            set
            {
                this.PowerProperty.SetValue(value);
            }
        }
        
        // reference to respective model
        public object Model
        {
            get;
            private set;
        }

        /// <summary>
        /// Rebuilds Actions from scratch, so repeated calls replace rather than append. The result
        /// is three entries in fixed order: attack, special, defence, each taken from settingDef.
        /// Each of those action types needs a def in actionDefs, because FirstOrDefault returns
        /// null when none matches and reading Name on it then throws; a throw partway leaves only
        /// the entries added so far.
        /// </summary>
        public void SetActionsBySettingDef(
            PestelLib.SharedLogic.Defs.AISettingsDef settingDef,
            List<PestelLib.SharedLogic.Defs.BattleActionDef> actionDefs)
        {
            Actions.Clear();
            // Id is the enum name with every occurrence of Mastered removed, so a value named,
            // say, StrikeMastered yields Strike, the same Id as a plain Strike value; Name comes
            // from the first def whose Type matches.
            Actions.Add(new PvpOpponentActionContext(){Id = settingDef.AttackAction.ToString().Replace("Mastered", string.Empty), Name = actionDefs.FirstOrDefault(x => x.Type == settingDef.AttackAction).Name });
            Actions.Add(new PvpOpponentActionContext(){Id = settingDef.SpecialAction.ToString().Replace("Mastered", string.Empty), Name = actionDefs.FirstOrDefault(x => x.Type == settingDef.SpecialAction).Name });
            // Added last, so the defence entry always sits at index 2.
            Actions.Add(new PvpOpponentActionContext(){Id = settingDef.DefenceAction.ToString().Replace("Mastered", string.Empty), Name = actionDefs.FirstOrDefault(x => x.Type == settingDef.DefenceAction).Name });
        }
    }
}
