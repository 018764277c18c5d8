/*
 * Shows the fighters' battle-action repertoire before a fight and starts the battle. On the first
 * enable it builds the view model, filling a slot per visible category for both the player and the
 * opponent. Every enable binds the view model to the UI root and copies the names and the
 * ActionsVisible flag. Choosing an inactive action activates it and rebuilds that fighter's slots
 * from scratch. StartBattle fades to black, fades back and hands control to OnCloseClick; Loading
 * stays set until the battle returns or OnLoadingComplete runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PestelLib.SharedLogic;
using UiData;
using UnityDI;
using PestelLib.UI;
using S;
using UnityEngine;

namespace Fencing
{
  public class RepertuarScreen : MonoBehaviour
  {
    [Dependency]
    private FadeEffect _fadeEffect = null;

    [Dependency]
    private Money _money = null;

    [Dependency("Player")]
    protected Player _player = null;
    
    [Dependency ("Opponent")]
    private AISportsman _opponent = null;
    
    [Dependency]
    protected Gui _Gui = null;

    [Dependency]
    protected GameBBMediator _gameBbMediator = null;

    [Dependency]
    private DefinitionsComponent _defs;

    [Dependency]
    private SportsmenRoom _sportsmenRoom;

    [Dependency]
    private SharedLogicCore _sharedLogicCore;

    [Dependency]
    private FacebookFriendProfileHolder _facebookFriendProfileHolder;
    
    public Action<RepertuarScreen> OnCloseClick = (RepertuarScreen t) => { };

    public event Action OnNextAction = () => { };
    public event Action OnPrevAction = () => { };
    public event Action OnChangeSlot = () => { };

    /// <summary>
    /// Only these categories get slots. Slots appear in the enum's declaration order, not this
    /// array's order, because PopulateSlotsWithActions walks Enum.GetValues.
    /// </summary>
    public static readonly BattleActionSlot[] VisibleSlots = {BattleActionSlot.Special, BattleActionSlot.Defence, BattleActionSlot.Attack}; 

    /// <summary>
    /// When true, child animators are switched on one frame after the screen is enabled.
    /// </summary>
    public bool PlayAnim { get; set; }
    public bool ActionsVisible = false;

    public RepertuarContext ViewModel
    {
      get { return _viewModel; }
    }

    private RepertuarContext _viewModel;

    protected virtual void OnEnable()
    {
      // Builds only on the first enable; later enables reuse the same view model and its slots.
      InitViewModel();

      GetComponent<UIRootContext>().SetContext(_viewModel);

      if (PlayAnim)
      {
        StartCoroutine(PlayAnimation());
      }

      ViewModel.ActionsVisible = ActionsVisible;

      PlayRoomAnim();

      _gameBbMediator.OnReturnFromBattle += GameBbMediatorOnOnReturnFromBattle;
      _viewModel.PlayerName = _player.ViewModel.Name;
      _viewModel.OpponentName = _opponent.ViewModel.Name;
    }

    private void OnDestroy()
    {
      _gameBbMediator.OnReturnFromBattle -= GameBbMediatorOnOnReturnFromBattle;
    }

    private void GameBbMediatorOnOnReturnFromBattle()
    {
      ViewModel.Loading = false;
    }

    protected virtual void PlayRoomAnim()
    {
      _sportsmenRoom.Animator.SetTrigger("Left");
    }

    public virtual void InitViewModel()
    {
      if (_viewModel != null)
      {
        return;
      }

      // Dependencies are injected here, on the first build, so subclasses overriding InitViewModel
      // need this step before using any injected field.
      ContainerHolder.Container.BuildUp(this);
      _viewModel = new RepertuarContext(this);

      PopulateSlotsWithActions(_player, _viewModel.Slots, FilterPlayerActions);
      PopulateSlotsWithActions(_opponent, _viewModel.OpponentSlots, action => _opponent.OpenedActionsTypes.Contains(action.Type));

      _viewModel.Slots.OnSelectionChange +=
        () =>
        {
          OnChangeSlot();
        };

      _viewModel.TrainingInProgress = false;
    }

    /// <summary>
    /// Rebuilds slotsCollection from scratch. Example: actions A, B, C with B activated give
    /// selectedIndex 1; if A fails the filter, Actions holds B (selected) and C, and
    /// InactiveActions holds C. The index comes from the unfiltered list, so when the active action
    /// fails the filter, nothing in that slot is selected.
    /// </summary>
    private void PopulateSlotsWithActions(Sportsman sportsman, Collection<RepertuarSlot> slotsCollection, Func<BattleAction, bool> filter)
    {
      slotsCollection.Clear();
      foreach (BattleActionSlot value in Enum.GetValues(typeof(BattleActionSlot)))
      {
        if (Array.IndexOf(VisibleSlots, value) == -1)
          continue;

        var slot = new RepertuarSlot();
        BattleActionSlot slotType = value;
        System.Collections.Generic.List<BattleAction> actions = sportsman.AllActions.FindAll(action => action.Def.Slot == slotType);
        int selectedIndex = IndexOfSelectedAction(actions);

        for (int i = 0; i < actions.Count; i++)
        {
          if (!filter(actions[i]))
            continue;

          actions[i].UpdateViewModel();
          slot.Actions.Add(actions[i].ViewModel);

          if (selectedIndex == i)
          {
            slot.Actions.SelectItem(slot.Actions.Count - 1);
          }
          else
          {
            slot.InactiveActions.Add(actions[i].ViewModel);
          }
        }

        slotsCollection.Add(slot);
        slot.Icon = value.ToString();

        // Picking an inactive action makes it the active one and repopulates every slot of this
        // fighter, which replaces this slot object in the collection.
        slot.InactiveActions.OnSelectionChange += () =>
                                                  {
                                                    BattleActionContext selectedItem = slot.InactiveActions.SelectedItem;
                                                    BattleAction battleAction = (BattleAction) selectedItem.Model;
                                                    battleAction.SetAsActive();
                                                    PopulateSlotsWithActions(sportsman, slotsCollection, filter);
                                                    slot.SelectionActive = false;
                                                  };
      }
    }

    /// <summary>
    /// Player actions are listed only when they are unlocked and owned.
    /// </summary>
    protected virtual bool FilterPlayerActions(BattleAction action)
    {
      return !action.ViewModel.Locker.Locked && action.ViewModel.Property.Owned;
    }

    /// <summary>
    /// When no action is activated, index 0 is returned, so the category's first action is shown as
    /// selected.
    /// </summary>
    protected virtual int IndexOfSelectedAction(System.Collections.Generic.List<BattleAction> actions)
    {
      for (int i = 0; i < actions.Count; i++)
      {
        if (actions[i].IsActivated)
        {
          return i;
        }
      }
      return 0;
    }

    [BindableMethod]
    public void ShowDesc()
    {
      _viewModel.IsDescriptionVisible = true;
    }

    [BindableMethod]
    public void HideDesc()
    {
      _viewModel.IsDescriptionVisible = false;
    }

    [BindableMethod]
    public void StartBattle()
    {
      // Loading doubles as a re-entry guard, so repeated taps do not stack fade handlers.
      if (ViewModel.Loading)
        return;

      ViewModel.Loading = true;
     
      _fadeEffect.OnFadeComplete += DoStartBattle;
      _fadeEffect.FadeIn(0.2f, 0f);
    }

    private IEnumerator DelayedStartBattle()
    {
      yield return new WaitForSeconds(0.1f);

      _fadeEffect.FadeOut(0.5f, 0f);

      OnCloseClick (this);

      // Loading stays true after the screen closes until OnReturnFromBattle or OnLoadingComplete
      // clears it.
      ViewModel.Loading = true;
    }

    private void DoStartBattle()
    {
      // Unsubscribes first so later fades of the shared effect do not start the battle again.
      _fadeEffect.OnFadeComplete -= DoStartBattle;

      StartCoroutine(DelayedStartBattle());
    }
    
    [BindableMethod]
    public virtual void GoBack()
    {
      _Gui.Show<MainMenuScreen>();
    }

    [BindableMethod]
    public void OpenBattleActionsTree()
    {
      _Gui.Show<BattleActionsTreeScreen>();
    }

    [BindableMethod]
    public void ClearSelection()
    {
      // Closes the picker of every player slot; opponent slots are left untouched.
      for (var i = 0; i < _viewModel.Slots.Count; i++)
      {
        _viewModel.Slots.GetItem(i).SelectionActive = false;
      }
    }

    private IEnumerator PlayAnimation()
    {
      yield return new WaitForEndOfFrame();
      // Passing true includes inactive children, so animators under hidden objects are enabled
      // too.
      var animators = transform.GetComponentsInChildren<Animator>(true);
      foreach (var animator in animators)
      {
        animator.enabled = true;
      }
    }

    public void OnLoadingComplete()
    {
      ViewModel.Loading = false;
    }
  }
}
