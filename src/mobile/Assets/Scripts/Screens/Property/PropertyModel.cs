/*
 * Connects one purchasable property to the UI. It resolves shared logic, the command processor and
 * localization from the container, and fills a PropertyContext from the property's definition and
 * ownership. Buy checks the three balances in order and shows a bank-redirect message box for the
 * first shortfall. Otherwise, ids containing "_color" or "style_" are bought at once, and other
 * ids open a price confirmation whose Yes button runs the purchase command. The view's Owned flag
 * is set to true right after the command is issued.
 */
using PestelLib.SharedLogicClient;
using System;
using System.Linq;
using S;
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class PropertyModel
    {
        [Dependency] private IFencingStats _fencingStats;

        private readonly SharedLogicCore _sharedLogicCore;
        private readonly CommandProcessor _commandProcessor;
        private readonly LocalizationData _localizationData;
        
        private PropertyContext _viewModel;
        private PropertyDef _def;
        private string _propertyId;

        public PropertyModel(string propertyId)
        {
            // BuildUp fills the [Dependency] field _fencingStats; the other services are resolved
            // explicitly below.
            ContainerHolder.Container.BuildUp(this);
            _sharedLogicCore = ContainerHolder.Container.Resolve<SharedLogicCore>();
            _commandProcessor = ContainerHolder.Container.Resolve<CommandProcessor>();
            _localizationData = ContainerHolder.Container.Resolve<LocalizationData>();
            _viewModel = new PropertyContext(this);
            Update(propertyId);
        }
        
        public PropertyModel(string propertyId, string propertyName) : this(propertyId)
        {
            _viewModel.Name = propertyName;
        }

        public void Update(string propertyId)
        {
            // The definition is looked up again only when the id changes, so repeated Update calls
            // for the same id just refresh prices and ownership.
            if (_propertyId != propertyId)
            {
                _propertyId = propertyId;
                _def = _sharedLogicCore.Defs.PropertyDefs.FirstOrDefault(x => x.Id == propertyId);
            }
            // An id with no definition is shown as owned, and the price fields keep whatever
            // values they held before.
            if (_def == null)
            {   
                _viewModel.Owned = true;
                _viewModel.Id = propertyId;
                return;
            }
            
            _viewModel.PriceIngame = _def.PriceIngame;
            _viewModel.PriceReal = _def.PriceReal;
            _viewModel.PriceTower = _def.PriceTower;
            _viewModel.Owned = _sharedLogicCore.Context.PropertyModule.IsPropertyOwned(propertyId);
            _viewModel.Id = propertyId;
        }

        public PropertyContext ViewModel
        {
            get { return _viewModel; }
        }

        [BindableMethod]
        public void Buy()
        {
            MoneyModule moneyModule = _sharedLogicCore.Context.MoneyModule;
            // Only one shortfall is reported, checked in the order in-game, real, tower; the
            // message gets the missing amount, so a price of 500 with 320 in-game money passes
            // 180.
            if ( _def.PriceIngame > moneyModule.Ingame)
            { 
                MessageBoxScreen msgBox = CreateDefaultMesageBox();
                msgBox.SetComplexDescription("message_box_not_enough_ingame",
                    _def.PriceIngame - moneyModule.Ingame);
            }
            else if (_def.PriceReal > moneyModule.Real)
            {
                MessageBoxScreen msgBox = CreateDefaultMesageBox();
                msgBox.SetComplexDescription("message_box_not_enough_real",
                    _def.PriceReal - moneyModule.Real);
            }
            else if (_def.PriceTower > moneyModule.TowerMoney)
            {
                MessageBoxScreen msgBox = CreateDefaultMesageBox();
                msgBox.SetComplexDescription("message_box_not_enough_tower",
                    _def.PriceTower - moneyModule.TowerMoney);
            }
            else
            {
                // Colour and style ids skip confirmation and also log the purchase to stats; other
                // ids go through the confirmation box, whose callback does not log.
                if (_propertyId.Contains("_color") || _propertyId.Contains("style_"))
                {
                    _commandProcessor.ExecuteCommand(new CommandBuyProperty {PropertyId = _propertyId});
                    _viewModel.Owned = true;
                    _fencingStats.LogBuyStyle();
                }
                else
                {
                    MessageBoxPriceScreen messageBoxScreen = GetConfirmationMessageBox();
                }
            }
        }
        
        private int GetPrice()
        {
            if (_def.PriceIngame > 0)
            {
                return _def.PriceIngame;
            }

            if (_def.PriceReal > 0)
            {
                return _def.PriceReal;
            }

            return _def.PriceTower;
        }
        
        /// <summary>
        /// Returns 0, 1 or 2 for the first non-zero price among in-game, real and tower, in the
        /// same order GetPrice uses, so SetPrice gets a matching amount and type; with all prices
        /// zero the result is price 0 with type 2.
        /// </summary>
        private int GetMoneyType()
        {
            if (_def.PriceIngame > 0)
            {
                return 0;
            }
            if (_def.PriceReal > 0)
            {
                return 1;
            }

            return 2;
        }		

        private MessageBoxScreen CreateDefaultMesageBox()
        {
            return MessageBoxScreen.Show("shop_caption", string.Empty, "bank_button", "cancel_button",
                BankScreen.ShowAtMoney, () => { });
        }
        
        private MessageBoxPriceScreen GetConfirmationMessageBox()
        {
            // The buy callback sits in the position paired with the common_yes label, the same
            // position the bank action takes in CreateDefaultMesageBox; the box is requested by
            // the CoachPriceConfirmationScreen name.
            MessageBoxPriceScreen messageBoxScreen = MessageBoxScreen.Show(
                "purchase_confirmation_caption", string.Empty, "common_cancel",
                "common_yes", () => { }, () =>
                {
                    _commandProcessor.ExecuteCommand(new CommandBuyProperty() {PropertyId = _propertyId});
                    _viewModel.Owned = true;
                }, null, "CoachPriceConfirmationScreen") as MessageBoxPriceScreen;

            // The property's Name is used as a localization key, and its localized text is passed
            // as the description argument.
            messageBoxScreen.SetComplexDescription("purchase_confirmation_description", new[] {string.Format(_localizationData.Get(_viewModel.Name))});
            messageBoxScreen.SetPrice(GetPrice(), GetMoneyType());
            return messageBoxScreen;
        }
    }
}
