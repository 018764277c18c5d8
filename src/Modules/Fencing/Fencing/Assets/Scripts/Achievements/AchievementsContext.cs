/*
 * Bindable view model for an achievements screen, made of a collection of quest contexts plus
 * integer and boolean properties. Each plain property reads and writes through its private
 * Property field, and bindings reach that field through the matching getter ending in Property.
 * Model can be reassigned from outside at any time.
 */
using UiData;

namespace Fencing
{
  public class AchievementsContext : Context, IModelReference
  {
    /// <summary>
    /// The collection is created once and never replaced, so code that fills Quests edits the same
    /// instance that bindings see.
    /// </summary>
    private readonly Collection<QuestContext> _privateQuests = new Collection<QuestContext>();
    
    public object Model { get; set; }
    
    
    public Collection<QuestContext> Quests { get { return _privateQuests; } }

    /// <summary>
    /// Each backing Property is readonly and created with the context, so the wrapper getters
    /// always return the same object.
    /// </summary>
    private readonly Property<int> _privateAchievementPointsProperty = new Property<int>();
    public Property<int> AchievementPointsProperty
    {
      get { return _privateAchievementPointsProperty; }
    }
    
    
    public int AchievementPoints
    {
      get { return AchievementPointsProperty.GetValue(); }
      set { AchievementPointsProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateIsLoggingInFBProperty = new Property<bool>();
    public Property<bool> IsLoggingInFBProperty
    {
      get { return _privateIsLoggingInFBProperty; }
    }
    
    
    /// <summary>
    /// The flags are stored independently; setting one does not clear or change another.
    /// </summary>
    public bool IsLoggingInFB
    {
      get { return IsLoggingInFBProperty.GetValue(); }
      set { IsLoggingInFBProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateLoggedInProperty = new Property<bool>();
    public Property<bool> LoggedInProperty
    {
      get { return _privateLoggedInProperty; }
    }
    
    
    public bool LoggedIn
    {
      get { return LoggedInProperty.GetValue(); }
      set { LoggedInProperty.SetValue(value); }
    }

    private readonly Property<int> _privateRevenueUnusedProperty = new Property<int>();
    public Property<int> RevenueUnusedProperty
    {
      get { return _privateRevenueUnusedProperty; }
    }
    
    
    public int RevenueUnused
    {
      get { return RevenueUnusedProperty.GetValue(); }
      set { RevenueUnusedProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateGooglePlayAvailableProperty = new Property<bool>();
    public Property<bool> GooglePlayAvailableProperty
    {
      get { return _privateGooglePlayAvailableProperty; }
    }
    
    
    public bool GooglePlayAvailable
    {
      get { return GooglePlayAvailableProperty.GetValue(); }
      set { GooglePlayAvailableProperty.SetValue(value); }
    }
    }
}
