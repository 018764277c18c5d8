// Stand-in for the store billing plug-in (Billing.IBilling, MarketProduct): the store lists the game's real-money packs; nothing
// is ever paid; a Buy stays pending unless a test completes it.
using System;
using System.Collections.Generic;
using System.Globalization;
using PestelLib.SharedLogic.Defs;
using S;
using UnityDI;
using UnityEngine;

namespace Billing
{
    public interface IBilling
    {
        event Action<string> OnPurchaseComplete;
        List<MarketProduct> GetProducts();
        void Buy(string sku);
    }

    public class MarketProduct
    {
        public string sku;
        public string price;
        public string price_amount_micros;
        public string price_currency_code;
    }

    // The store of this machine: its products are the game's real-money packs (the bank's HardMoney cards: their ids, their
    // prices in US dollars); it never takes a payment.
    public class BillingStandIn : IBilling
    {
        private static readonly List<BillingStandIn> _instances = new List<BillingStandIn>();
        private readonly List<string> _pending = new List<string>();

        public event Action<string> OnPurchaseComplete;

        public BillingStandIn()
        {
            _instances.Add(this);
        }

        public List<MarketProduct> GetProducts()
        {
            var products = new List<MarketProduct>();
            var defs = ContainerHolder.Container == null ? null : ContainerHolder.Container.Resolve<Definitions>();
            if (defs == null)
            {
                return products;
            }
            foreach (var card in defs.BankCards.FindAll(x => x.MoneyType == MoneyType.HardMoney))
            {
                products.Add(new MarketProduct
                {
                    sku = card.Id,
                    price = "$" + card.Price.ToString("0.00", CultureInfo.InvariantCulture),
                    price_amount_micros = Math.Round(card.Price * 1000000.0).ToString(CultureInfo.InvariantCulture),
                    price_currency_code = "USD"
                });
            }
            return products;
        }

        public void Buy(string sku)
        {
            Debug.Log("Billing stand-in: purchase of '" + sku + "' is pending; nothing is paid");
            _pending.Add(sku);
        }

        // Only for tests: completes a pending purchase as if the store had been paid. False when none is pending.
        public static bool CompletePurchaseForTest(string sku)
        {
            // The newest store first: the one the running game holds.
            for (var i = _instances.Count - 1; i >= 0; i--)
            {
                var billing = _instances[i];
                if (billing._pending.Remove(sku))
                {
                    if (billing.OnPurchaseComplete != null)
                    {
                        billing.OnPurchaseComplete(sku);
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
