/*
 * Mirrors the money module's three balances into a MoneyContext view model. Start injects the
 * shared logic, seeds the view model from the module and subscribes to the module's change events.
 * Each change handler copies one balance, and OnDestroy removes the same three handlers.
 */
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Modules;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class Money : MonoBehaviour
    {
        [Dependency] private SharedLogicCore _sharedLogicCore;
        /// <summary>
        /// Cached in Start so that OnDestroy unsubscribes from the same module instance it
        /// subscribed to.
        /// </summary>
        private MoneyModule _moneyModule;
        public MoneyContext ViewModel { get; private set; }

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
            _moneyModule = _sharedLogicCore.Context.MoneyModule;
            ViewModel = new MoneyContext
            {
                Ingame = _moneyModule.Ingame,
                Real = _moneyModule.Real,
                TowerMoney = _moneyModule.TowerMoney
            };


            _moneyModule.OnIngameChanged += MoneyModuleOnOnIngameChanged;
            _moneyModule.OnRealChanged += MoneyModuleOnOnRealChanged;
            _moneyModule.OnTowerMoneyChanged += TowerMoneyChanged;
        }

        private void OnDestroy()
        {
            // Without this, the module would keep calling handlers on a destroyed component.
            _moneyModule.OnIngameChanged -= MoneyModuleOnOnIngameChanged;
            _moneyModule.OnRealChanged -= MoneyModuleOnOnRealChanged;
            _moneyModule.OnTowerMoneyChanged -= TowerMoneyChanged;
        }

        private void MoneyModuleOnOnRealChanged()
        {
            ViewModel.Real = _moneyModule.Real;
        }

        private void MoneyModuleOnOnIngameChanged()
        {
            ViewModel.Ingame = _moneyModule.Ingame;
        }

        private void TowerMoneyChanged()
        {
            ViewModel.TowerMoney = _moneyModule.TowerMoney;
        }
    }
}
