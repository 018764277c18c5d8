/*
 * Holds one screen's state as a flat set of values. Each value sits in a public UiData Property,
 * Collection or VariableContext holder, and most holders have a plain C# property beside them.
 * That property reads through GetValue or Value and writes through SetValue or Value. The wrapper
 * and its holder share one store, so writing through either changes what the other returns. Nested
 * contexts such as energy, money, the locker, the popup and opponent info live in VariableContext
 * holders. All of these except the tower modes holder start as null.
 */
using UiData;

namespace Fencing
{
  public class LeaderboardContext: Context, IModelReference
  {
    /// <summary>
    /// Created with null, so MkEnergy returns null until a caller assigns an EnergyContext. Code
    /// reading it must handle the empty case, and so must code reading the other null-initialised
    /// holders.
    /// </summary>
    public readonly VariableContext<EnergyContext> MkEnergyEzVariableContext = new VariableContext<EnergyContext>(null);
    public readonly VariableContext<EnergyContext> AdvertisementEnergyEzVariableContext = new VariableContext<EnergyContext>(null);
    public Property<string> PlayerNameProperty {get; } = new Property<string>();
    public Property<bool> IsStylesVisitedProperty {get; } = new Property<bool>();
    /// <summary>
    /// A bare Property&lt;int&gt; with no initial value set here. PlaceIndex therefore starts at
    /// whatever Property gives before the first SetValue.
    /// </summary>
    public Property<int> PlaceIndexProperty {get; } = new Property<int>();
    public Property<string> CountryProperty {get; } = new Property<string>();
    public readonly VariableContext<LockerContext> StyleGroupsLockerEzVariableContext = new VariableContext<LockerContext>(null);
    public Property<bool> IsMkTowerStartedProperty {get; } = new Property<bool>();
    public Property<bool> IsElevatorEnabledProperty {get; } = new Property<bool>();
    /// <summary>
    /// TowerEvents is a get-only auto-property with no plain wrapper. Its single Collection
    /// instance lasts for the life of this object, so callers change its contents and cannot swap
    /// it for another list.
    /// </summary>
    public Collection<TowerEventContext> TowerEvents {get; } = new Collection<TowerEventContext>();
    public Property<int> TowerFloorProperty {get; } = new Property<int>();
    public Property<float> TowerFloorProgressProperty {get; } = new Property<float>();
    public Property<int> TotalWinsProperty {get; } = new Property<int>();
    public readonly VariableContext<MoneyContext> MoneyEzVariableContext = new VariableContext<MoneyContext>(null);
    public Property<bool> IsFirstTimeProperty {get; } = new Property<bool>();
    public Property<string> CurrentEventNameProperty {get; } = new Property<string>();
    public Property<string> TimeLeftProperty {get; } = new Property<string>();
    public Property<bool> TowerFinishedProperty {get; } = new Property<bool>();
    public Property<bool> FinishConfirmedProperty {get; } = new Property<bool>();
    public Property<bool> ShowTimerProperty {get; } = new Property<bool>();
    public Property<bool> LockFightProperty {get; } = new Property<bool>();
    public Property<bool> ShowPopupProperty {get; } = new Property<bool>();
    public Property<int> TockensCountProperty {get; } = new Property<int>();
    /// <summary>
    /// This is the only VariableContext that starts with a fresh MkTowerModesContext rather than
    /// null. As a result, MkTowerState is non-null right after construction until a caller sets it
    /// otherwise.
    /// </summary>
    public readonly VariableContext<MkTowerModesContext> MkTowerModesEzVariableContext = new VariableContext<MkTowerModesContext>(new MkTowerModesContext());
    /// <summary>
    /// A private readonly field reached only through the get-only TowerSteps property. Every read
    /// returns this same instance.
    /// </summary>
    readonly Collection<TowerToolbarStepContext> _towerSteps = new Collection<TowerToolbarStepContext>();
    public Property<int> TowerPointsProperty {get; } = new Property<int>();
    public Property<int> PointsToNextRewardProperty {get; } = new Property<int>();
    public Property<bool> isPointsToNextRewardVisibleProperty {get; } = new Property<bool>();
    public readonly VariableContext<TowerStepPopupContext> PopupEzVariableContext = new VariableContext<TowerStepPopupContext>(null);
    public readonly VariableContext<OpponentInfoContext> OpponentInfoEzVariableContext = new VariableContext<OpponentInfoContext>(null);

    /// <summary>
    /// The wrapper adds no logic of its own. The getter returns the holder's current Value and the
    /// setter replaces it, so reading MkEnergy is the same as reading
    /// MkEnergyEzVariableContext.Value.
    /// </summary>
    public EnergyContext MkEnergy
    {
      get { return MkEnergyEzVariableContext.Value; }
      set {MkEnergyEzVariableContext.Value = value;}
    }

    public EnergyContext AdvertisementEnergy
    {
      get { return AdvertisementEnergyEzVariableContext.Value; }
      set {AdvertisementEnergyEzVariableContext.Value = value;}
    }

    /// <summary>
    /// Reads and writes go straight to PlayerNameProperty with no checks. A null or empty name is
    /// stored as given.
    /// </summary>
    public string PlayerName
    {
      get { return PlayerNameProperty.GetValue(); }
      set { PlayerNameProperty.SetValue(value); }
    }

    public bool IsStylesVisited
    {
      get { return IsStylesVisitedProperty.GetValue(); }
      set { IsStylesVisitedProperty.SetValue(value); }
    }

    public int PlaceIndex
    {
      get { return PlaceIndexProperty.GetValue(); }
      set { PlaceIndexProperty.SetValue(value); }
    }

    public string Country
    {
      get { return CountryProperty.GetValue(); }
      set { CountryProperty.SetValue(value); }
    }
    
    public LockerContext StyleGroupsLocker
    {
      get { return StyleGroupsLockerEzVariableContext.Value; }
      set {StyleGroupsLockerEzVariableContext.Value = value;}
    }

    public bool IsMkTowerStarted
    {
      get { return IsMkTowerStartedProperty.GetValue(); }
      set { IsMkTowerStartedProperty.SetValue(value); }
    }

    public bool IsElevatorEnabled
    {
      get { return IsElevatorEnabledProperty.GetValue(); }
      set { IsElevatorEnabledProperty.SetValue(value); }
    }

    public int TowerFloor
    {
      get { return TowerFloorProperty.GetValue(); }
      set { TowerFloorProperty.SetValue(value); }
    }

    /// <summary>
    /// A float, unlike the int TowerFloor beside it. Progress within a floor is kept apart from the
    /// floor number, and nothing here limits its range.
    /// </summary>
    public float TowerFloorProgress
    {
      get { return TowerFloorProgressProperty.GetValue(); }
      set { TowerFloorProgressProperty.SetValue(value); }
    }

    public int TotalWins
    {
      get { return TotalWinsProperty.GetValue(); }
      set { TotalWinsProperty.SetValue(value); }
    }

    public MoneyContext Money
    {
      get { return MoneyEzVariableContext.Value; }
      set {MoneyEzVariableContext.Value = value;}
    }

    public bool IsFirstTime
    {
      get { return IsFirstTimeProperty.GetValue(); }
      set { IsFirstTimeProperty.SetValue(value); }
    }

    public string CurrentEventName
    {
      get { return CurrentEventNameProperty.GetValue(); }
      set { CurrentEventNameProperty.SetValue(value); }
    }

    /// <summary>
    /// The remaining time is stored as a ready-made string, not a number. Any countdown or
    /// formatting happens in code that sets it, and this getter returns the text unchanged.
    /// </summary>
    public string TimeLeft
    {
      get { return TimeLeftProperty.GetValue(); }
      set { TimeLeftProperty.SetValue(value); }
    }

    public bool TowerFinished
    {
      get { return TowerFinishedProperty.GetValue(); }
      set { TowerFinishedProperty.SetValue(value); }
    }

    public bool FinishConfirmed
    {
      get { return FinishConfirmedProperty.GetValue(); }
      set { FinishConfirmedProperty.SetValue(value); }
    }

    public bool ShowTimer
    {
      get { return ShowTimerProperty.GetValue(); }
      set { ShowTimerProperty.SetValue(value); }
    }

    public bool LockFight
    {
      get { return LockFightProperty.GetValue(); }
      set { LockFightProperty.SetValue(value); }
    }

    public bool ShowPopup
    {
      get { return ShowPopupProperty.GetValue(); }
      set { ShowPopupProperty.SetValue(value); }
    }

    public int TockensCount
    {
      get { return TockensCountProperty.GetValue(); }
      set { TockensCountProperty.SetValue(value); }
    }

    /// <summary>
    /// The name differs from its holder MkTowerModesEzVariableContext, but both reach the same
    /// MkTowerModesContext. Assigning null here clears the instance created at construction.
    /// </summary>
    public MkTowerModesContext MkTowerState
    {
      get { return MkTowerModesEzVariableContext.Value; }
      set {MkTowerModesEzVariableContext.Value = value;}
    }

    /// <summary>
    /// There is no setter, so code bound to this Collection keeps seeing the current contents as
    /// items are added or removed.
    /// </summary>
    public Collection<TowerToolbarStepContext> TowerSteps
    {
      get { return _towerSteps; }
    }

    public int TowerPoints
    {
      get { return TowerPointsProperty.GetValue(); }
      set { TowerPointsProperty.SetValue(value); }
    }

    public int PointsToNextReward
    {
      get { return PointsToNextRewardProperty.GetValue(); }
      set { PointsToNextRewardProperty.SetValue(value); }
    }

    public bool isPointsToNextRewardVisible
    {
      get { return isPointsToNextRewardVisibleProperty.GetValue(); }
      set { isPointsToNextRewardVisibleProperty.SetValue(value); }
    }

    /// <summary>
    /// The popup context starts as null. Whether a popup is shown is tracked separately by
    /// ShowPopup, so the two can disagree if only one is set.
    /// </summary>
    public TowerStepPopupContext Popup
    {
      get { return PopupEzVariableContext.Value; }
      set {PopupEzVariableContext.Value = value;}
    }

    public OpponentInfoContext OpponentInfo
    {
      get { return OpponentInfoEzVariableContext.Value; }
      set {OpponentInfoEzVariableContext.Value = value;}
    }

    /// <summary>
    /// A plain auto-property with no Property or VariableContext behind it. Setting Model makes no
    /// SetValue or Value call.
    /// </summary>
    public object Model {get; set; }
  }
}
