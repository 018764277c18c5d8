namespace Fencing
{
    // ReSharper disable PartialTypeWithSinglePart
    // ReSharper disable InconsistentNaming
    // ReSharper disable RedundantUsingDirective
    using UiData; 
    using System; 
    
    
    // PlayerTabsContext class for PlayerTabs data
    public class PlayerTabsContext : global::UiData.Context, global::UiData.IModelReference
    {
        
        // property Boolean HasUnusedAchievements to get and set name
        public global::UiData.Property<bool> HasUnusedAchievementsProperty
        {
            // Getter-only: one Property instance per context, never replaced, so every reader
            // shares it.
            get;
        } = new global::UiData.Property<bool>(false);
        
        // property Boolean HasUnusedAchievements to get and set value
        public bool HasUnusedAchievements
        {
            get
            {
                return this.HasUnusedAchievementsProperty.GetValue();
            }
            set
            {
                this.HasUnusedAchievementsProperty.SetValue(value);
            }
        }
        
        // reference to respective model
        public object Model
        {
            // Settable after construction; ProfileTabsScreen assigns itself here in Start.
            get;
            set;
        }
    }
}
