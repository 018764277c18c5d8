/*
 * Keeps an EnergyContext in step with the shared-logic energy module. The constructor injects
 * dependencies and copies the fixed maximum, ad reward and refill cost, then Update recomputes the
 * amount, flags and countdown texts for the current time.
 */
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogic;
using UnityDI;

namespace Fencing
{
    public class MkEnergyModel
    {
        [Dependency] SharedLogicCore _sharedLogicCore;

        [Dependency] SharedTime _sharedTime;

        public EnergyContext Context { get; private set; }

        public MkEnergyModel(EnergyContext energyContext)
        {
            ContainerHolder.Container.BuildUp(this);
            Context = energyContext;

            Initialize();
        }

        void Initialize()
        {
            Context.Maximum = _sharedLogicCore.Context.EnergyModule.MaxEnergy;
            Context.EnergyForAd = _sharedLogicCore.ConstantSettings.EnergyForAd;
            Context.RefillCost = _sharedLogicCore.ConstantSettings.RefillCost;
            
            Update();
        }

        /// <summary>
        /// Called once from Initialize and then from the owner's lazy update. The text "-- --"
        /// replaces a countdown when energy is full or an ad restore is available.
        /// </summary>
        public void Update()
        {
            var now = _sharedTime.GetNowDateTime();
            int amount = _sharedLogicCore.Context.EnergyModule.Amount(now);

            Context.Amount = amount;
            Context.IsFullEnergy = amount == _sharedLogicCore.Context.EnergyModule.MaxEnergy;
            Context.IsNoAnyEnergy = amount == 0;
            Context.TimeToRefill = Context.IsFullEnergy ? "-- --" : _sharedLogicCore.Context.EnergyModule.TimeToRefillText(now);
            
            Context.IsAdRestore = _sharedLogicCore.Context.EnergyModule.IsAdRestore(now);
            Context.TimeToAdRefill = Context.IsAdRestore ? "-- --" : _sharedLogicCore.Context.EnergyModule.TimeToRefillAddText(now);
        }
    }
}
