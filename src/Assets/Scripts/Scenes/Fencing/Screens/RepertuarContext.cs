/*
 * Holds the bindable view models for the repertoire screen. RepertuarContext carries the
 * screen-wide state, such as names, experience values, loading and description flags and a
 * countdown, plus one slot collection per fighter. Each scalar is exposed both as a Property for
 * binding and as a plain accessor that reads and writes through it. Each RepertuarSlot groups one
 * action category into a full list and a list of the actions not currently active, and carries a
 * toggle for its picker.
 */
using UiData;

namespace Fencing
{
  public class RepertuarContext : Context, IModelReference
  {
    /// <summary>
    /// RepertuarScreen passes itself as the model.
    /// </summary>
    public RepertuarContext (object model)
    {
      Model = model;
    }

    public object Model { get; private set; }

    /// <summary>
    /// Raised by ShowDesc and lowered by HideDesc on RepertuarScreen.
    /// </summary>
    private readonly Property<bool> _privateIsDescriptionVisibleProperty = new Property<bool> (false);
    public Property<bool> IsDescriptionVisibleProperty
    {
      get { return _privateIsDescriptionVisibleProperty; }
    }
    public bool IsDescriptionVisible
    {
      get { return IsDescriptionVisibleProperty.GetValue(); }
      set { IsDescriptionVisibleProperty.SetValue(value); }
    }

    /// <summary>
    /// Reset to false whenever RepertuarScreen builds this view model.
    /// </summary>
    private readonly Property<bool> _privateTrainingInProgressProperty = new Property<bool> (false);
    public Property<bool> TrainingInProgressProperty
    {
      get { return _privateTrainingInProgressProperty; }
    }
    public bool TrainingInProgress
    {
      get { return TrainingInProgressProperty.GetValue(); }
      set { TrainingInProgressProperty.SetValue(value); }
    }
    
    /// <summary>
    /// Player slots, one per visible action category, rebuilt by
    /// RepertuarScreen.PopulateSlotsWithActions. A change to its selection raises the screen's
    /// OnChangeSlot.
    /// </summary>
    private readonly Collection<RepertuarSlot> _privateSlots = new Collection<RepertuarSlot>(false);
    public Collection<RepertuarSlot> Slots
    {
      get { return _privateSlots; }
    }

    /// <summary>
    /// Opponent slots, filled the same way but limited to action types the opponent has opened.
    /// </summary>
    private readonly Collection<RepertuarSlot> _privateOpponentSlots = new Collection<RepertuarSlot> (false);
    public Collection<RepertuarSlot> OpponentSlots
    {
      get { return _privateOpponentSlots; }
    }

    /// <summary>
    /// Copied from the player's view model name each time the screen is enabled.
    /// </summary>
    private readonly Property<string> _privatePlayerNameProperty = new Property<string> (false);
    public Property<string> PlayerNameProperty
    {
      get { return _privatePlayerNameProperty; }
    }
    public string PlayerName
    {
      get { return PlayerNameProperty.GetValue(); }
      set { PlayerNameProperty.SetValue (value); }
    }

    private readonly Property<string> _privateOpponentNameProperty = new Property<string> (false);
    public Property<string> OpponentNameProperty
    {
      get { return _privateOpponentNameProperty; }
    }
    public string OpponentName
    {
      get { return OpponentNameProperty.GetValue(); }
      set { OpponentNameProperty.SetValue (value); }
    }

    private readonly Property<int> _privatePlayerExperienceProperty = new Property<int> (false);

    public Property<int> PlayerExperienceProperty
    {
      get { return _privatePlayerExperienceProperty; }
    }
    public int PlayerExperience
    {
      get { return PlayerExperienceProperty.GetValue(); }
      set { PlayerExperienceProperty.SetValue (value); }
    }

    private readonly Property<int> _privateOpponentExperienceProperty = new Property<int> (false);

    public Property<int> OpponentExperienceProperty
    {
      get { return _privateOpponentExperienceProperty; }
    }
    public int OpponentExperience
    {
      get { return OpponentExperienceProperty.GetValue(); }
      set { OpponentExperienceProperty.SetValue (value); }
    }

    /// <summary>
    /// Set by StartBattle to block repeated starts; cleared when the game returns from battle or
    /// when OnLoadingComplete is called.
    /// </summary>
    private readonly Property<bool> _privateLoadingProperty = new Property<bool>(false);
    public Property<bool> LoadingProperty
    {
      get { return _privateLoadingProperty; }
    }
    public bool Loading
    {
      get { return LoadingProperty.GetValue(); }
      set { LoadingProperty.SetValue (value); }
    }

    /// <summary>
    /// Copied from RepertuarScreen.ActionsVisible on every enable.
    /// </summary>
    private readonly Property<bool> _privateActionsVisibleProperty = new Property<bool> (false);
    public Property<bool> ActionsVisibleProperty
    {
      get { return _privateActionsVisibleProperty; }
    }
    public bool ActionsVisible
    {
      get { return ActionsVisibleProperty.GetValue(); }
      set { ActionsVisibleProperty.SetValue (value); }
    }
    
    private readonly Property<int> _privateSecondsRemainingProperty = new Property<int> (false);
    public Property<int> SecondsRemainingProperty
    {
      get { return _privateSecondsRemainingProperty; }
    }
    public int SecondsRemaining
    {
      get { return SecondsRemainingProperty.GetValue(); }
      set { SecondsRemainingProperty.SetValue (value); }
    }
    private readonly Property<float> _privateSecondsRemainingRelativeProperty = new Property<float> (false);
    public Property<float> SecondsRemainingRelativeProperty
    {
      get { return _privateSecondsRemainingRelativeProperty; }
    }
    public float SecondsRemainingRelative
    {
      get { return SecondsRemainingRelativeProperty.GetValue(); }
      set { SecondsRemainingRelativeProperty.SetValue (value); }
    }
  }

  /// <summary>
  /// Covers one action category. Actions lists each allowed action with the active one selected,
  /// and InactiveActions lists the rest. Picking from InactiveActions activates that action, and
  /// the screen then rebuilds every slot of that fighter.
  /// </summary>
  public class RepertuarSlot : Context
  {
    /// <summary>
    /// Holds the category's enum name, set by the screen right after the slot is added.
    /// </summary>
    private readonly Property<string> _privateIconProperty = new Property<string>(false);

    public Property<string> IconProperty
    {
      get { return _privateIconProperty; }
    }

    public string Icon
    {
        get { return IconProperty.GetValue(); }
      set { IconProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateIsNewProperty = new Property<bool>(false);

    public Property<bool> IsNewProperty
    {
        get { return _privateIsNewProperty; }
    }

    public bool IsNew
    {
        get { return IsNewProperty.GetValue(); }
        set { IsNewProperty.SetValue(value); }
    }

    private readonly Collection<BattleActionContext> _privateActions = new Collection<BattleActionContext> (false);
    public Collection<BattleActionContext> Actions
    {
      get { return _privateActions; }
    }
    
    private readonly Collection<BattleActionContext> _privateInactiveActions = new Collection<BattleActionContext> (false);
    public Collection<BattleActionContext> InactiveActions
    {
      get { return _privateInactiveActions; }
    }
    
    /// <summary>
    /// Open or closed state of this slot's picker; ClearSelection and a completed pick both set it
    /// to false.
    /// </summary>
    private readonly Property<bool> _privateSelectionActiveProperty = new Property<bool>(false);
    public Property<bool> SelectionActiveProperty
    {
      get { return _privateSelectionActiveProperty; }
    }
    public bool SelectionActive
    {
      get { return SelectionActiveProperty.GetValue(); }
      set { SelectionActiveProperty.SetValue(value); }
    }
    
    
    /// <summary>
    /// Toggles the picker, so a second click closes it.
    /// </summary>
    [BindableMethod]
    public void OnClick()
    {
      SelectionActive = !SelectionActive;
    }
  }
}
