/*
 * Wraps one hard-currency store offer for the money shop. The constructor injects dependencies and
 * fills a MoneyContext from the offer's bank card def and store product. The bound OnClick opens a
 * purchase confirmation whose first button starts a billing purchase of the product's sku.
 * MarketOfferEntity pairs a store product with its def.
 */
using Billing;

namespace Fencing.Shop
{
    using PestelLib.SharedLogic;
    using PestelLib.SharedLogic.Defs;
    using PestelLib.UI;
    using UnityDI;
    using UnityEngine;

    internal class MarketMoneyModel
    {
        [Dependency]
        private IBilling _billing;
        
        [Dependency]
        private Gui _gui;
        
        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        private MarketOfferEntity _product;
        
        private MarketOfferEntity _offerEntity;

        public MarketMoneyModel(MarketOfferEntity offerEntity)
        {
            ContainerHolder.Container.BuildUp(this);
            _offerEntity = offerEntity;
            // The price is the store product's price string as given; IsHard marks the tile as
            // hard currency.
            ViewModel = new MoneyContext(this)
            {
                Count = offerEntity.BankCardsDef.Amount,
                Discount =  offerEntity.BankCardsDef.Discount,
                Icon = offerEntity.BankCardsDef.Icon,
                IsHit = offerEntity.BankCardsDef.IsHit,
                Price = offerEntity.MarketProduct.price,
                IsHard = true,
            };
        }
        
        public MoneyContext ViewModel { get; }
        
        [BindableMethod]
        public void OnClick()
        {
            // Passing success true selects the confirm variant, and only button A has an action.
            // Button B just hides the box, and the tap falls back to the default handler, which
            // also hides it.
            var msgBox = MessageBoxScreen.ShowPurchaseConform(true,
                () => { Buy(); }, null,
                null, null,
                null, "MessageBoxScreen");
        }

        public void Buy()
        {
            // Only starts the purchase; completion is handled by MoneyShopScreen through
            // IBilling.OnPurchaseComplete.
            _billing.Buy(_offerEntity.MarketProduct.sku);
        }
    }

    internal class MarketOfferEntity
    {
        public MarketOfferEntity(MarketProduct marketProduct, BankCardsDef bankCardsDef)
        {
            MarketProduct = marketProduct;
            BankCardsDef = bankCardsDef;
        }

        public MarketProduct MarketProduct { get; }
        
        public BankCardsDef BankCardsDef { get; }
    }
}
