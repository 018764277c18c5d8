namespace Fencing
{
    using System; 
    using UiData;
    
    
    // PvpOpponentActionContext class for PvpOpponentAction data
    public class PvpOpponentActionContext : Context
    {
        /// <summary>
        /// This context has no Model reference and no constructor, so instances are built with
        /// object initializers.
        /// </summary>
        private readonly Property<string> _privateIdProperty = new Property<string>(false);
        
        private readonly Property<string> _privateNameProperty = new Property<string>(false);
        
        // property String Id to get and set name
        public Property<string> IdProperty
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
                // Writes through the shared IdProperty instance.
                this.IdProperty.SetValue(value);
            }
        }
        
        // property String Name to get and set name
        public Property<string> NameProperty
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
                // Writes through the shared NameProperty instance.
                this.NameProperty.SetValue(value);
            }
        }
    }
}
