/*
 * Holds the bound data for the player stats panel: nested contexts for money, two kinds of energy,
 * rating and the player, plus observable values for country, style name, player power and a set of
 * indicator, visibility and highlight flags. Each value is exposed twice. One form is the Property
 * or VariableContext object that UI bindings attach to. The other is a plain C# property whose
 * getter and setter forward to that object, so assigning through the plain property updates
 * whatever is bound. Model is a settable back-reference to the owner, where the other contexts
 * shown take it in their constructor.
 */
using UiData;

namespace Fencing
{
  public class PlayerStatsContext : Context, IModelReference
  {
    public object Model { get; set; }

    /// <summary>
    /// The VariableContext holders are created once and exposed read-only, so a binding that
    /// grabbed one stays valid. Reassigning Money only swaps the Value inside the holder.
    /// </summary>
    public VariableContext<MoneyContext> MoneyEzVariableContext { get; } = new VariableContext<MoneyContext>();

    public MoneyContext Money
    {
      get { return MoneyEzVariableContext.Value; }
      set { MoneyEzVariableContext.Value = value; }
    }

    public VariableContext<EnergyContext> EnergyEzVariableContext { get; } = new VariableContext<EnergyContext>();

    public EnergyContext Energy
    {
      get { return EnergyEzVariableContext.Value; }
      set { EnergyEzVariableContext.Value = value; }
    }

    /// <summary>
    /// This uses the same EnergyContext type as Energy but has its own holder, so the two values
    /// are replaced independently.
    /// </summary>
    public VariableContext<EnergyContext> PVPEnergyEzVariableContext { get; } = new VariableContext<EnergyContext>();

    public EnergyContext PVPEnergy
    {
      get { return PVPEnergyEzVariableContext.Value; }
      set { PVPEnergyEzVariableContext.Value = value; }
    }

    public VariableContext<RatingContext> RatingEzVariableContext { get; } = new VariableContext<RatingContext>();

    public RatingContext Rating
    {
      get { return RatingEzVariableContext.Value; }
      set { RatingEzVariableContext.Value = value; }
    }

    public VariableContext<SportsmanContext> PlayerEzVariableContext { get; } = new VariableContext<SportsmanContext>();
    
    public SportsmanContext Player
    {
      get { return PlayerEzVariableContext.Value; }
      set { PlayerEzVariableContext.Value = value; }
    }

    public Property<string> CountryIdProperty { get; } = new Property<string>();

    public string CountryId
    {
      get { return CountryIdProperty.GetValue(); }
      set { CountryIdProperty.SetValue(value); }
    }

    public Property<bool> HasUnusedAchievementsProperty { get; } = new Property<bool>();

    public bool HasUnusedAchievements
    {
      get { return HasUnusedAchievementsProperty.GetValue(); }
      set { HasUnusedAchievementsProperty.SetValue(value); }
    }

    /// <summary>
    /// The backing Property is a public readonly field, and CurrentStyleNameProperty returns that
    /// same instance. Code that reaches it by either name reads and changes one shared value.
    /// </summary>
    public readonly Property<string> _privateCurrentStyleProperty = new Property<string>();

    public Property<string> CurrentStyleNameProperty => _privateCurrentStyleProperty;

    public string CurrentStyleName
    {
      get { return CurrentStyleNameProperty.GetValue(); }
      set { CurrentStyleNameProperty.SetValue(value); }
    }

    public Property<float> PlayerPowerProperty { get; } = new Property<float>();

    /// <summary>
    /// This setter does not touch IsShowPlayerPower. Whether the power is shown is a separate flag
    /// that the code filling this context must set itself.
    /// </summary>
    public float PlayerPower
    {
      get { return PlayerPowerProperty.GetValue(); }
      set { PlayerPowerProperty.SetValue(value); }
    }
    

    /// <summary>
    /// Nothing in this class derives any of these flags from another, so each one keeps whatever
    /// value was last assigned to it.
    /// </summary>
    public Property<bool> IsShowCustomizationIndicatorProperty { get; } = new Property<bool>();

    public bool IsShowCustomizationIndicator
    {
      get { return IsShowCustomizationIndicatorProperty.GetValue(); }
      set { IsShowCustomizationIndicatorProperty.SetValue(value); }
    }
    
    public Property<bool> IsShowStyleIndicatorProperty { get; } = new Property<bool>();

    public bool IsShowStyleIndicator
    {
      get { return IsShowStyleIndicatorProperty.GetValue(); }
      set { IsShowStyleIndicatorProperty.SetValue(value); }
    }

    public Property<bool> IsShowFreeCardIndicatorProperty { get; } = new Property<bool>();

    public bool IsShowFreeCardIndicator
    {
      get { return IsShowFreeCardIndicatorProperty.GetValue(); }
      set { IsShowFreeCardIndicatorProperty.SetValue(value); }
    }

    public Property<bool> IsShowPlayerPowerProperty { get; } = new Property<bool>();

    public bool IsShowPlayerPower
    {
      get { return IsShowPlayerPowerProperty.GetValue(); }
      set { IsShowPlayerPowerProperty.SetValue(value); }
    }

    public Property<bool> IsShowStyleInfoProperty { get; } = new Property<bool>();

    public bool IsShowStyleInfo
    {
      get { return IsShowStyleInfoProperty.GetValue(); }
      set { IsShowStyleInfoProperty.SetValue(value); }
    }


    public Property<bool> IsShowShopProperty { get; } = new Property<bool>();

    public bool IsShowShop
    {
      get { return IsShowShopProperty.GetValue(); }
      set { IsShowShopProperty.SetValue(value); }
    }

    public Property<bool> IsStylesPanelHighlightedProperty { get; } = new Property<bool>();

    public bool IsStylesPanelHighlighted
    {
      get { return IsStylesPanelHighlightedProperty.GetValue(); }
      set { IsStylesPanelHighlightedProperty.SetValue(value); }
    }

    public Property<bool> IsShopPanelHighlightedProperty { get; } = new Property<bool>();

    public bool IsShopPanelHighlighted
    {
      get { return IsShopPanelHighlightedProperty.GetValue(); }
      set { IsShopPanelHighlightedProperty.SetValue(value); }
    }

    public Property<bool> IsPlayerStatsBlockedProperty { get; } = new Property<bool>();

    public bool IsPlayerStatsBlocked
    {
      get { return IsPlayerStatsBlockedProperty.GetValue(); }
      set { IsPlayerStatsBlockedProperty.SetValue(value); }
    }
  }
}
