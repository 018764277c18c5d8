/*
 * Carries the three currency balances shown in the UI: in-game, real and tower money. Each is an
 * int UiData Property with a wrapper forwarding to GetValue and SetValue.
 */
using PestelLib.SharedLogicClient;
using S;
using UiData;
using UnityEngine;

namespace Fencing
{
    public class MoneyContext : UiData.Context
    {
        private readonly UiData.Property<int> _privateIngameProperty = new UiData.Property<int>();

        public int Ingame
        {
            get { return IngameProperty.GetValue(); }
            set { IngameProperty.SetValue(value);}
        }

        public UiData.Property<int> IngameProperty
        {
            get { return _privateIngameProperty; }
        }

        private readonly UiData.Property<int> _privateRealProperty = new UiData.Property<int>();

        public int Real
        {
            get { return RealProperty.GetValue(); }
            set { RealProperty.SetValue(value);}
        }

        public UiData.Property<int> RealProperty
        {
            get { return _privateRealProperty; }
        }

        /// <summary>
        /// TowerMoney is the third balance, matching PriceTower in PropertyContext; this class does
        /// not read balances from shared logic itself, so it holds whatever its owner sets.
        /// </summary>
        private readonly UiData.Property<int> _privateTowerMoneyProperty = new UiData.Property<int>();

        public int TowerMoney
        {
            get { return TowerMoneyProperty.GetValue(); }
            set { TowerMoneyProperty.SetValue(value);}
        }

        public UiData.Property<int> TowerMoneyProperty
        {
            get { return _privateTowerMoneyProperty; }
        }
    }
}
