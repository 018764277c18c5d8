/*
 * Runs the card-package shop. PackageShopScreen lists package defs as PackageContext items, and
 * each item is built and owned by a PackageModel that handles that item's buttons. OnInfo opens
 * PackagePopupScreen with OnStartBuy as its Ok action. OnStartBuy shows a purchase confirmation,
 * passing whether the player can afford the package, Buy as the confirm action and the bank screen
 * as the way to get more money. Buy sends BuyCardsPackage through the CommandProcessor, shows
 * notifications and logs the purchase. While the BuyFirstPack tutorial step is not passed, the
 * "random_tutorial" package is highlighted, and buying it marks the step passed and rebuilds the
 * list.
 */
using System;
using DG.Tweening;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Utils;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing.Shop
{
  class PackageContext : Context, IModelReference
  {
    public Property<string> NameProperty { get; } = new Property<String>();
    public Property<string> ImageProperty { get; } = new Property<String>();
    public Property<bool> FreeProperty { get; } = new Property<Boolean>();
    public Property<string> PriceProperty { get; } = new Property<String>();
    public Property<bool> IsHardProperty { get; } = new Property<Boolean>();

    public Property<bool> IsPackageHighlightedProperty { get; } = new Property<Boolean>();

    public PackageContext(object model)
    {
      Model = model;
    }

    public string Name
    {
      get { return NameProperty.GetValue(); }
      set { NameProperty.SetValue(value); }
    }

    public string Image
    {
      get { return ImageProperty.GetValue(); }
      set { ImageProperty.SetValue(value); }
    }

    /// <summary>
    /// Price also drives Free. A price of 0 sets the text "0" and Free true, and any other price
    /// sets Free false.
    /// </summary>
    public int Price
    {
      set
      {
        PriceProperty.SetValue(value.ToString());
        FreeProperty.SetValue(value == 0);
      }
    }

    public bool IsHard
    {
      get { return IsHardProperty.GetValue(); }
      set { IsHardProperty.SetValue(value); }
    }


    public bool IsPackageHighlighted
    {
      get { return IsPackageHighlightedProperty.GetValue(); }
      set { IsPackageHighlightedProperty.SetValue(value); }
    }

    public object Model { get; }
  }

  class PackageShopContext : Context, IModelReference
  {
    public Collection<PackageContext> Packages { get; } = new Collection<PackageContext>();

    public PackageShopContext(object model)
    {
      Model = model;
    }


    public object Model { get; }
  }

  class PackageModel
  {
    [Dependency]
    private SharedLogicCore _sharedLogicCore;
    [Dependency]
    private PestelLib.Localization.LocalizationData _localizationData;
    [Dependency]
    private PestelLib.UI.Gui _gui;
    [Dependency]
    private PestelLib.SharedLogicClient.CommandProcessor _commandProcessor;
    [Dependency]
    private FencingNotificationManager _fencingNotificationManager;
    [Dependency]
    private IFencingStats _fencingStats;

    private PestelLib.SharedLogic.Defs.CardPackageDef _def;

    public PackageModel(PestelLib.SharedLogic.Defs.CardPackageDef def)
    {
      ContainerHolder.Container.BuildUp(this);
      _def = def;

      ViewModel = new PackageContext(this)
      {
        Image = _def.Image,
        IsHard = _def.MoneyType == S.MoneyType.HardMoney,
        Name = _def.Name,
        Price = _def.Price,
      };

      // The highlight is set only when a model is built. Because InitCardsPackages builds new
      // models, a rebuild after the step passes produces no highlight.
      if (!_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.BuyFirstPack)
          && _def.Id == "random_tutorial")
      {
        ViewModel.IsPackageHighlighted = true;
      }
    }


    public PackageContext ViewModel { get; }

    [BindableMethod]
    public void OnInfo()
    {
      _gui.Show<PackagePopupScreen>().Setup(_def, OnStartBuy);
    }

    /// <summary>
    /// Compares the price with the balance in the package's currency. For example, Price 100 with
    /// Ingame 99 gives false for a soft-money package. Internal packages are never affordable here,
    /// and an unlisted MoneyType throws.
    /// </summary>
    private bool IsCanBuy(PestelLib.SharedLogic.Defs.CardPackageDef def)
    {
      switch (def.MoneyType)
      {
        case S.MoneyType.SoftMoney:
          return _sharedLogicCore.Context.MoneyModule.Ingame >= def.Price;
        case S.MoneyType.HardMoney:
          return _sharedLogicCore.Context.MoneyModule.Real >= def.Price;
        case S.MoneyType.Internal:
          return false;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    [BindableMethod]
    public void OnStartBuy()
    {
     if (!_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.BuyFirstPack)
          && _def.Id == "random_tutorial")
      {
        // The highlight is turned off while the confirmation is up. The two extra lambdas passed
        // to ShowPurchaseConform put it back, and the call in the else branch passes null or
        // nothing in those places.
        ViewModel.IsPackageHighlighted = false;

        MessageBoxScreen.ShowPurchaseConform(IsCanBuy(_def), Buy, () =>
        {
          ViewModel.IsPackageHighlighted = true;
        }, BankScreen.ShowAtMoney, null, () =>
        {
          ViewModel.IsPackageHighlighted = true;
        });
      }
      else
      {
        MessageBoxScreen.ShowPurchaseConform(IsCanBuy(_def), Buy, null, BankScreen.ShowAtMoney);
      }
    }

    public void Buy()
    { 
      if (!_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.BuyFirstPack)
          && _def.Id == "random_tutorial")
      {
        // The step is marked passed before the list is rebuilt. Inside InitCardsPackages the
        // old-player flag is then false, the hidden id becomes "random_tutorial", and the tutorial
        // package leaves the shop.
        _commandProcessor.ExecuteCommand(new S.CommandSetNewPlayerMetaTutorialStepPassed
        {
          flag = S.MetaTutorialNewPlayersFlags.BuyFirstPack
        });

        ViewModel.IsPackageHighlighted = false;
        _gui.Get<PackageShopScreen>().InitCardsPackages();
        _gui.Get<BankScreen>().TryToStartMetaTutorial();
      }

      // The purchase command is sent for every package, including the tutorial one after its step
      // has been marked.
      _commandProcessor.ExecuteCommand(new S.BuyCardsPackage
      {
        PackageId = _def.Id,
      });
      DOTween.Sequence();
      _fencingNotificationManager.ShowNotifications();
      _fencingStats.LogBuyCardPackage(_def);
    }
  }

  class PackageShopScreen : MonoBehaviour
  {
    [Dependency]
    private SharedLogicCore _sharedLogicCore;

    [Dependency]
    private PestelLib.Localization.LocalizationData _localizationData;

    [Dependency]
    private IFencingStats _fencingStats;

    [Dependency]
    private PestelLib.SharedLogicClient.CommandProcessor _commandProcessor;

    private PackageShopContext _viewModel;



    /// <summary>
    /// The context must exist before InitCardsPackages runs, because that method fills
    /// _viewModel.Packages.
    /// </summary>
    void Start()
    {
      ContainerHolder.Container.BuildUp(this);
      _viewModel = new PackageShopContext(this);
      GetComponent<UIRootContext>().SetContext(_viewModel);
      _localizationData.OnChangeLocale += OnChangeLocale;

      InitCardsPackages();
    }

    /// <summary>
    /// On first activation Unity calls OnEnable before Start, when injection hasn't run and
    /// _viewModel is still unset. The null check skips that call and leaves the first fill to
    /// Start. Later enables rebuild the list so it matches the current tutorial state.
    /// </summary>
    private void OnEnable()
    {
      if (_localizationData != null)
      {
        InitCardsPackages();
      }
    }

    public void InitCardsPackages()
    {
      var tutorialModule = _sharedLogicCore.Context.TutorialModule;

      // Applies only to old players who have not bought their first pack. The event is recorded
      // through a command before the message is shown, and the IsMessageEventReceived check is
      // what keeps the message from showing again on later rebuilds.
      if (tutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.OldPlayer)
          && !tutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.BuyFirstPack)
          && !_sharedLogicCore.Context.CampaignModule.IsMessageEventReceived("tutorial_old_players_3"))
      {
        _commandProcessor.ExecuteCommand(new S.CommandMessageEventReceived
        {
          MessageEventId = "tutorial_old_players_3"
        });
        MessageBoxScreen.ShowMessageEvent(_sharedLogicCore.Defs.MessageEventsById["tutorial_old_players_3"], null, 0f);
      }

      _viewModel.Packages.Clear();
      foreach (var package in _sharedLogicCore.Defs.CardPackage)
      {
        // For example, an old player without a first pack has "random" hidden and
        // "random_tutorial" shown. For every other player "random_tutorial" is hidden. The result
        // does not depend on the package but is recomputed on each pass.
        bool isOldPlayerFirstPack = tutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.OldPlayer)
          && !tutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.BuyFirstPack);

        string hiddenPackageId = isOldPlayerFirstPack ? "random" : "random_tutorial";
        if (package.Id == hiddenPackageId)
        {
          continue;
        }

        _viewModel.Packages.Add(new PackageModel(package).ViewModel);
      }
    }

    private void OnChangeLocale()
    {
    }
  }
}
