/*
 * Shows a popup for one card package with its name, price, description, image and the cards it can
 * drop, and offers Ok and Cancel. Awake injects dependencies, builds PackagePopupContext with the
 * screen itself as Model, and hands that context to the UIRootContext on the same object. Setup
 * must then be called to fill the context; it stores the Ok callback and the auto-hide choice. Ok
 * runs the callback and then hides the popup, while Cancel only hides it. Neither hides the popup
 * when autoHide was false.
 */
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using PestelLib.UI;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
  class PackagePopupContext : Context, IModelReference
  {
    public Property<string> CancleLableProperty { get; } = new Property<String>();
    public Property<string> NameProperty { get; } = new Property<String>();
    public Property<string> DescriptionProperty { get; } = new Property<String>();
    public Property<string> ImageProperty { get; } = new Property<String>();
    public Property<string> PriceProperty { get; } = new Property<String>();
    public Property<bool> IsHardProperty { get; } = new Property<Boolean>();

    private readonly Collection<DropedCardSlotContext> _privateDropCardsSlots = new Collection<DropedCardSlotContext>();

    public PackagePopupContext(object model)
    {
      Model = model;
    }

    public string CancleLable
    {
      get { return CancleLableProperty.GetValue(); }
      set { CancleLableProperty.SetValue(value); }
    }

    public string Name
    {
      get { return NameProperty.GetValue(); }
      set { NameProperty.SetValue(value); }
    }

    public string Description
    {
      get { return DescriptionProperty.GetValue(); }
      set { DescriptionProperty.SetValue(value); }
    }

    public string Image
    {
      get { return ImageProperty.GetValue(); }
      set { ImageProperty.SetValue(value); }
    }

    /// <summary>
    /// Price is write-only and is stored as its decimal text, so 150 becomes "150". There is no
    /// getter, so the number can't be read back.
    /// </summary>
    public int Price
    {
      set { PriceProperty.SetValue(value.ToString()); }
    }

    public bool IsHard
    {
      get { return IsHardProperty.GetValue(); }
      set { IsHardProperty.SetValue(value); }
    }

    public Collection<DropedCardSlotContext> DropCardsSlots => _privateDropCardsSlots;

    public object Model { get; }
  }


  class PackagePopupScreen : MonoBehaviour
  {
    [Dependency]
    private PestelLib.UI.Gui _gui;

    [Dependency]
    private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;

    private CardPackageDef _packageDef;
    private PackagePopupContext _viewModel;
    private Action _onOk;
    private bool _autoHide;


    /// <summary>
    /// Both buttons call this. When autoHide is false, the popup stays open and the caller is left
    /// to close it.
    /// </summary>
    private void TryHide()
    {
      if (_autoHide)
      {
        _gui.Hide<PackagePopupScreen>();
      }
    }


    void Awake()
    {
      // Injection runs before anything else, so _gui and _sharedLogicCore are already set by the
      // time Setup or a button calls into the screen.
      ContainerHolder.Container.BuildUp(this);
      _viewModel = new PackagePopupContext(this);
      GetComponent<UIRootContext>().SetContext(_viewModel);
    }

    private void InitCardsSlots(CardPackageDef package)
    {
      // Clearing first keeps the slots from an earlier Setup out when the popup is reused for
      // another package.
      _viewModel.DropCardsSlots.Clear();
      var cardSet = _sharedLogicCore.Defs.CardDropById[package.SetId];

      List<CardTagDef> packageCards = CardSetUtils.GetAllSlot(cardSet, _sharedLogicCore);
      foreach (CardTagDef card in packageCards)
      {
        // Null entries from GetAllSlot are skipped, so fewer slots can appear than the list holds.
        if (card != null)
        {
          _viewModel.DropCardsSlots.Add(new DropedCardSlotModel(card).ViewModel);
        }
      }
    }

    [BindableMethod]
    public void Cancel()
    {
      TryHide();
    }


    public void Setup(PestelLib.SharedLogic.Defs.CardPackageDef package, Action onOk, bool autoHide = true)
    {
      _onOk = onOk;
      _autoHide = autoHide;
      _packageDef = package;

      InitCardsSlots(package);

      _viewModel.Name = _packageDef.Name;
      _viewModel.Price = _packageDef.Price;
      _viewModel.Description = _packageDef.Description;
      _viewModel.Image = _packageDef.Image;
      // Only HardMoney packages show as hard. Soft and internal packages both give false.
      _viewModel.IsHard = _packageDef.MoneyType == S.MoneyType.HardMoney;
    }

    [BindableMethod]
    public void Ok()
    {
      _onOk?.Invoke();
      TryHide();
    }
  }
}
