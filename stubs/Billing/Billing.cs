// Stand-in for the store billing plug-in (Billing.IBilling, MarketProduct): nothing is ever paid; a Buy stays pending unless a test completes it.
using System;
using System.Collections.Generic;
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

    // The store of this machine: it lists only the products a test adds and never takes a payment.
    public class BillingStandIn : IBilling
    {
        private static readonly List<BillingStandIn> _instances = new List<BillingStandIn>();
        private static readonly List<MarketProduct> _products = new List<MarketProduct>();
        private readonly List<string> _pending = new List<string>();

        public event Action<string> OnPurchaseComplete;

        public BillingStandIn()
        {
            _instances.Add(this);
        }

        public List<MarketProduct> GetProducts()
        {
            return new List<MarketProduct>(_products);
        }

        public void Buy(string sku)
        {
            Debug.Log("Billing stand-in: purchase of '" + sku + "' is pending; nothing is paid");
            _pending.Add(sku);
        }

        // Only for tests: lists a product in the store.
        public static void AddProductForTest(string sku, string price, string priceAmountMicros, string currencyCode)
        {
            _products.Add(new MarketProduct
            {
                sku = sku,
                price = price,
                price_amount_micros = priceAmountMicros,
                price_currency_code = currencyCode
            });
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
