namespace Fencing
{
    // ReSharper disable PartialTypeWithSinglePart
    // ReSharper disable InconsistentNaming
    // ReSharper disable RedundantUsingDirective
    using UiData; 
    using System; 
    
    
    // ProfileScreenContext class for "ProfileScreen" element
    public class ProfileScreenContext : global::UiData.Context, global::UiData.IModelReference
    {
        
        /// <summary>
        /// Every backing Property is readonly, so each XProperty getter always returns the same
        /// instance for the life of this context.
        /// </summary>
        private readonly global::UiData.Property<bool> _privateIsLoggingInFBProperty = new global::UiData.Property<bool>(false);
        
        private readonly global::UiData.Property<bool> _privateIsLoggedInFBProperty = new global::UiData.Property<bool>(false);
        
        private readonly global::UiData.Property<bool> _privateIsLoggingInGooglePlayProperty = new global::UiData.Property<bool>(false);
        
        private readonly global::UiData.Property<bool> _privateIsGooglePlayAvailableProperty = new global::UiData.Property<bool>(false);
        
        private readonly global::UiData.Property<bool> _privateIsLoggedInGooglePlayProperty = new global::UiData.Property<bool>(false);
        
        private readonly global::UiData.Property<bool> _privateIsLoggingInGameCenterProperty = new global::UiData.Property<bool>(false);
        
        private readonly global::UiData.Property<bool> _privateIsGameCenterAvailableProperty = new global::UiData.Property<bool>(false);
        
        private readonly global::UiData.Property<bool> _privateIsLoggedInGameCenterProperty = new global::UiData.Property<bool>(false);
        
        private readonly global::UiData.Property<string> _privateNameProperty = new global::UiData.Property<string>(false);
        
        private readonly global::UiData.Property<int> _privateTotalBattles = new global::UiData.Property<int>(false);
        
        private readonly global::UiData.Property<int> _privateWinPercent = new global::UiData.Property<int>(false);
        
        private readonly global::UiData.Property<int> _privateTotalMoney = new global::UiData.Property<int>(false);
        
        private readonly global::UiData.Property<int> _privateBestWinStreak = new global::UiData.Property<int>(false);
        
        private readonly global::UiData.Property<string> _privateFavoriteWeapon = new global::UiData.Property<string>(false);
        
        private readonly global::UiData.Property<string> _privateFavoriteGroupStyle = new global::UiData.Property<string>(false);
        
        private readonly global::UiData.Property<string> _privateBannerId = new global::UiData.Property<string>(false);
        
        /// <summary>
        /// The model is stored as given, null included. It cannot be changed later because the
        /// Model setter is private.
        /// </summary>
        public ProfileScreenContext(object model)
        {
            this.Model = model;
        }
        
        // property Boolean IsLoggingInFB to get and set name
        public global::UiData.Property<bool> IsLoggingInFBProperty
        {
            // Hands out the shared Property object; code holding it sees values written through
            // IsLoggingInFB.
            get
            {
                return this._privateIsLoggingInFBProperty;
            }
        }
        
        // property Boolean IsLoggingInFB to get and set value
        public bool IsLoggingInFB
        {
            get
            {
                return this.IsLoggingInFBProperty.GetValue();
            }
            set
            {
                // Writes through the same Property object the IsLoggingInFBProperty getter
                // exposes, so no separate copy of the value exists.
                this.IsLoggingInFBProperty.SetValue(value);
            }
        }
        
        // property Boolean IsLoggedInFB to get and set name
        public global::UiData.Property<bool> IsLoggedInFBProperty
        {
            get
            {
                // Same shared-instance rule as IsLoggingInFBProperty.
                return this._privateIsLoggedInFBProperty;
            }
        }
        
        // property Boolean IsLoggedInFB to get and set value
        public bool IsLoggedInFB
        {
            get
            {
                return this.IsLoggedInFBProperty.GetValue();
            }
            set
            {
                this.IsLoggedInFBProperty.SetValue(value);
            }
        }
        
        // property Boolean IsLoggingInGooglePlay to get and set name
        public global::UiData.Property<bool> IsLoggingInGooglePlayProperty
        {
            get
            {
                // Login-in-progress state for Google Play is a separate flag from
                // IsLoggedInGooglePlay; both can be read independently.
                return this._privateIsLoggingInGooglePlayProperty;
            }
        }
        
        // property Boolean IsLoggingInGooglePlay to get and set value
        public bool IsLoggingInGooglePlay
        {
            get
            {
                return this.IsLoggingInGooglePlayProperty.GetValue();
            }
            set
            {
                this.IsLoggingInGooglePlayProperty.SetValue(value);
            }
        }
        
        // property Boolean IsGooglePlayAvailable to get and set name
        public global::UiData.Property<bool> IsGooglePlayAvailableProperty
        {
            get
            {
                // Availability is stored apart from the login flags; nothing here keeps the two
                // consistent.
                return this._privateIsGooglePlayAvailableProperty;
            }
        }
        
        // property Boolean IsGooglePlayAvailable to get and set value
        public bool IsGooglePlayAvailable
        {
            get
            {
                return this.IsGooglePlayAvailableProperty.GetValue();
            }
            set
            {
                this.IsGooglePlayAvailableProperty.SetValue(value);
            }
        }
        
        // property Boolean IsLoggedInGooglePlay to get and set name
        public global::UiData.Property<bool> IsLoggedInGooglePlayProperty
        {
            get
            {
                return this._privateIsLoggedInGooglePlayProperty;
            }
        }
        
        // property Boolean IsLoggedInGooglePlay to get and set value
        public bool IsLoggedInGooglePlay
        {
            get
            {
                return this.IsLoggedInGooglePlayProperty.GetValue();
            }
            set
            {
                this.IsLoggedInGooglePlayProperty.SetValue(value);
            }
        }
        
        // property Boolean IsLoggingInGameCenter to get and set name
        public global::UiData.Property<bool> IsLoggingInGameCenterProperty
        {
            get
            {
                // Login-in-progress state for Game Center is a separate flag from
                // IsLoggedInGameCenter.
                return this._privateIsLoggingInGameCenterProperty;
            }
        }
        
        // property Boolean IsLoggingInGameCenter to get and set value
        public bool IsLoggingInGameCenter
        {
            get
            {
                return this.IsLoggingInGameCenterProperty.GetValue();
            }
            set
            {
                this.IsLoggingInGameCenterProperty.SetValue(value);
            }
        }
        
        // property Boolean IsGameCenterAvailable to get and set name
        public global::UiData.Property<bool> IsGameCenterAvailableProperty
        {
            get
            {
                // Availability is stored apart from the login flags; nothing here keeps the two
                // consistent.
                return this._privateIsGameCenterAvailableProperty;
            }
        }
        
        // property Boolean IsGameCenterAvailable to get and set value
        public bool IsGameCenterAvailable
        {
            get
            {
                return this.IsGameCenterAvailableProperty.GetValue();
            }
            set
            {
                this.IsGameCenterAvailableProperty.SetValue(value);
            }
        }
        
        // property Boolean IsLoggedInGameCenter to get and set name
        public global::UiData.Property<bool> IsLoggedInGameCenterProperty
        {
            get
            {
                return this._privateIsLoggedInGameCenterProperty;
            }
        }
        
        // property Boolean IsLoggedInGameCenter to get and set value
        public bool IsLoggedInGameCenter
        {
            get
            {
                return this.IsLoggedInGameCenterProperty.GetValue();
            }
            set
            {
                this.IsLoggedInGameCenterProperty.SetValue(value);
            }
        }
        
        // property String Name to get and set name
        public global::UiData.Property<string> NameProperty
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
        
        // property Int32 TotalBattles to get and set name
        public global::UiData.Property<int> TotalBattlesProperty
        {
            get
            {
                // This backing field drops the "Property" suffix the fields above use; the public
                // names still follow the XProperty / X pattern.
                return this._privateTotalBattles;
            }
        }
        
        // property Int32 TotalBattles to get and set value
        public int TotalBattles
        {
            get
            {
                return this.TotalBattlesProperty.GetValue();
            }
            set
            {
                this.TotalBattlesProperty.SetValue(value);
            }
        }
        
        // property Int32 WinPercent to get and set name
        public global::UiData.Property<int> WinPercentProperty
        {
            get
            {
                return this._privateWinPercent;
            }
        }
        
        // property Int32 WinPercent to get and set value
        public int WinPercent
        {
            get
            {
                // Plain int: whatever percentage the caller computes is stored as is, with no
                // rounding or range check here.
                return this.WinPercentProperty.GetValue();
            }
            set
            {
                this.WinPercentProperty.SetValue(value);
            }
        }
        
        // property Int32 TotalMoney to get and set name
        public global::UiData.Property<int> TotalMoneyProperty
        {
            get
            {
                return this._privateTotalMoney;
            }
        }
        
        // property Int32 TotalMoney to get and set value
        public int TotalMoney
        {
            get
            {
                return this.TotalMoneyProperty.GetValue();
            }
            set
            {
                this.TotalMoneyProperty.SetValue(value);
            }
        }
        
        // property Int32 BestWinStreak to get and set name
        public global::UiData.Property<int> BestWinStreakProperty
        {
            get
            {
                return this._privateBestWinStreak;
            }
        }
        
        // property Int32 BestWinStreak to get and set value
        public int BestWinStreak
        {
            get
            {
                return this.BestWinStreakProperty.GetValue();
            }
            set
            {
                this.BestWinStreakProperty.SetValue(value);
            }
        }
        
        // property String FavoriteWeapon to get and set name
        public global::UiData.Property<string> FavoriteWeaponProperty
        {
            get
            {
                // Holds display text supplied by the caller; null is stored as is.
                return this._privateFavoriteWeapon;
            }
        }
        
        // property String FavoriteWeapon to get and set value
        public string FavoriteWeapon
        {
            get
            {
                return this.FavoriteWeaponProperty.GetValue();
            }
            set
            {
                this.FavoriteWeaponProperty.SetValue(value);
            }
        }
        
        // property String FavoriteGroupStyle to get and set name
        public global::UiData.Property<string> FavoriteGroupStyleProperty
        {
            get
            {
                return this._privateFavoriteGroupStyle;
            }
        }
        
        // property String FavoriteGroupStyle to get and set value
        public string FavoriteGroupStyle
        {
            get
            {
                return this.FavoriteGroupStyleProperty.GetValue();
            }
            set
            {
                this.FavoriteGroupStyleProperty.SetValue(value);
            }
        }
        
        // property String BannerId to get and set name
        public global::UiData.Property<string> BannerIdProperty
        {
            get
            {
                // Stored as a string identifier; this context does not resolve it.
                return this._privateBannerId;
            }
        }
        
        // property String BannerId to get and set value
        public string BannerId
        {
            get
            {
                return this.BannerIdProperty.GetValue();
            }
            set
            {
                this.BannerIdProperty.SetValue(value);
            }
        }
        
        // reference to respective model
        public object Model
        {
            get;
            // Private setter: only the constructor assigns the model.
            private set;
        }
    }
}
