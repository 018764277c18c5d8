/*
 * Money shop window. Awake injects dependencies and binds a MoneyShopContext. Each enable rebuilds
 * both lists: soft packs come straight from bank card defs, and hard packs pair defs with billing
 * products by sku. When billing reports a completed purchase, the screen runs CommandBuyMoney
 * through the shared-logic command processor and logs the payment.
 */
namespace Fencing.Shop
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Billing;
    using DG.Tweening;
    using PestelLib.Localization;
    using PestelLib.SharedLogic;
    using PestelLib.SharedLogic.Defs;
    using S;
    using UiData;
    using UnityDI;
    using UnityEngine;

    internal class MoneyShopScreen:MonoBehaviour
    {
        [Dependency]
        private IBilling _billing;
        
        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        [Dependency]
        private LocalizationData _localizationData;
        
        [Dependency] 
        private IFencingStats _fencingStats;

        [Dependency]
        private PestelLib.SharedLogicClient.CommandProcessor _commandProcessor;

        private MessageBoxScreen _purchaseBlockScreen;

        private MoneyShopContext _viewModel;
        
        private List<BankCardsDef> SoftOffer()
        {
            return new List<BankCardsDef>(_sharedLogicCore.Defs.BankCards.FindAll((def)=>def.MoneyType == MoneyType.SoftMoney));
        }

        private List<MarketOfferEntity> GetMarketOffer()
        {
            // Every hard-currency def needs a billing product whose sku equals the def's Id;
            // otherwise First throws InvalidOperationException.
            var hardOffer = _sharedLogicCore.Defs.BankCards.FindAll((def)=>def.MoneyType == MoneyType.HardMoney);
            var products = _billing.GetProducts();
                    
            return hardOffer.Select((def) =>
                    new MarketOfferEntity(products.First((product) => product.sku == def.Id), def))
                .ToList();
        }

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _viewModel = new MoneyShopContext(this);
            GetComponent<UIRootContext>().SetContext(_viewModel);
        }

        private void OnEnable()
        {
            InitOffers();
        }

        private void InitOffers()
        {
            // Cleared before refilling, so enabling the screen again doesn't duplicate tiles.
            _viewModel.HardMoney.Clear();
            _viewModel.SoftMoney.Clear();
            
            foreach (var def in SoftOffer())
            {
                _viewModel.SoftMoney.Add(new SoftMoneyModel(def).ViewModel);
            }

            foreach (var offerEntity in GetMarketOffer())
            {
                _viewModel.HardMoney.Add(new MarketMoneyModel(offerEntity).ViewModel);
            }
        }

        private void OnChangeLocale()
        {
           
        }  

        private void Start()
        {
            // Subscribed in Start, which runs once per component lifetime.
            _billing.OnPurchaseComplete += OnPurchaseComplete;

            _localizationData.OnChangeLocale += OnChangeLocale;
        }

        private void OnPurchaseComplete(string s)
        {
            // A completion is acted on only if its sku matches both a billing product and a bank
            // card def.
            var product = _billing.GetProducts().FirstOrDefault(x => x.sku == s);
            var def = _sharedLogicCore.Defs.BankCards.FirstOrDefault(x => x.Id == s);
            if(def != null && product != null)
            {
                _commandProcessor.ExecuteCommand(new CommandBuyMoney { PacketId = def.Id });
                // price_amount_micros is parsed with the invariant culture, allowing group
                // separators, and logged as a double with quantity 1, the currency code and the
                // sku.
                _fencingStats.OnLogPayment(def.Name, def.Id, 1,double.Parse(product.price_amount_micros, NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo), product.price_currency_code, product.sku);
            }
        }

        private void Update()
        {
        }
    }
}
