/*
 * Represents one bank offer that buys soft money. It builds a MoneyContext from a BankCardsDef,
 * and on click asks for purchase confirmation, sending CommandBuyMoney with the def's id once
 * confirmed. For SoftMoney defs the affordability check compares the price with the Real balance,
 * and HardMoney and Internal defs are refused.
 */
using System;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing.Shop
{
  class SoftMoneyModel
  {
    [Dependency]
    private SharedLogicCore _sharedLogicCore;
    [Dependency]
    private PestelLib.UI.Gui _gui;
    [Dependency]
    private PestelLib.SharedLogicClient.CommandProcessor _commandProcessor;

    private BankCardsDef _def;

    public SoftMoneyModel(BankCardsDef bankCardsDef)
    {
      ContainerHolder.Container.BuildUp(this);
      _def = bankCardsDef;

      ViewModel = new MoneyContext(this)
      {
        Count = _def.Amount,
        Discount = _def.Discount,
        IsHit = _def.IsHit,
        Icon = _def.Icon,
        Price = $"{_def.Price:0.##}",
      };
    }

    public MoneyContext ViewModel { get; }

    
    private bool IsCanBuy(BankCardsDef def)
    {
      switch (def.MoneyType)
      {
        case S.MoneyType.SoftMoney:
          return _sharedLogicCore.Context.MoneyModule.Real >= def.Price;
        case S.MoneyType.HardMoney:
          return false;
        case S.MoneyType.Internal:
          return false;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    [BindableMethod]
    public void OnClick()
    {
      MessageBoxScreen.ShowPurchaseConform(IsCanBuy(_def), Buy, null, BankScreen.ShowAtMoney);
    }

    public void Buy()
    {
      _commandProcessor.ExecuteCommand(new S.CommandBuyMoney
      {
        PacketId = _def.Id
      });
    }
  }
}
