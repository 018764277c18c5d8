/*
 * View state for one purchasable property entry, filled by PropertyModel. It holds the entry's id,
 * three prices and owned flag, plus a display name that the purchase confirmation localizes. Every
 * value except Id is a UiData Property with a wrapper forwarding to GetValue and SetValue.
 */
using Newtonsoft.Json;
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using S;
using UnityDI;
using UiData;
using UnityEngine;

namespace Fencing
{
    public class PropertyContext : UiData.Context, UiData.IModelReference
    {
        /// <summary>
        /// Id is a plain public field rather than a Property, so it bypasses GetValue and SetValue;
        /// PropertyModel sets it on every Update.
        /// </summary>
        public string Id;
        
        private readonly UiData.Property<int> _privatePriceIngameProperty = new UiData.Property<int>();

        public int PriceIngame
        {
            get { return PriceIngameProperty.GetValue();}
            set { PriceIngameProperty.SetValue(value);}
        }

        public UiData.Property<int> PriceIngameProperty
        {
            get { return _privatePriceIngameProperty; }
        }

        private readonly UiData.Property<int> _privatePriceRealProperty = new UiData.Property<int>();

        public int PriceReal
        {
            get { return PriceRealProperty.GetValue();}
            set { PriceRealProperty.SetValue(value);}
        }

        public UiData.Property<int> PriceRealProperty
        {
            get { return _privatePriceRealProperty; }
        }

        private readonly UiData.Property<int> _privatePriceTowerProperty = new UiData.Property<int>();

        public int PriceTower
        {
            get { return PriceTowerProperty.GetValue();}
            set { PriceTowerProperty.SetValue(value);}
        }

        public UiData.Property<int> PriceTowerProperty
        {
            get { return _privatePriceTowerProperty; }
        }

        private readonly UiData.Property<bool> _privateOwnedProperty = new UiData.Property<bool>();
        public bool Owned
        {
            get { return OwnedProperty.GetValue();}
            set { OwnedProperty.SetValue(value);}
        }

        public UiData.Property<bool> OwnedProperty
        {
            get { return _privateOwnedProperty; }
        }

        private readonly UiData.Property<string> _privateNameProperty = new UiData.Property<string>();

        /// <summary>
        /// Only the two-argument PropertyModel constructor sets Name; Update never changes it.
        /// </summary>
        public string Name
        {
            get { return NameProperty.GetValue();}
            set
            {
                NameProperty.SetValue(value);
            }
        }

        public UiData.Property<string> NameProperty
        {
            get { return _privateNameProperty; }
        }

        /// <summary>
        /// Model is fixed at construction to the PropertyModel that creates this context.
        /// </summary>
        public PropertyContext(object model)
        {
            Model = model;
        }

        public object Model { get; private set; }
    }
}
