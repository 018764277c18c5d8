// The game's shared logic: the compensation given once to an old player (the revenue ConstantSettings.CompensationRevenueId),
// shown as reward cards.
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogic.Utils;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class CompensationModule : SharedLogicModule
    {
        public event Action<List<Card>> CompensationCompleted = cards => { };

        public CompensationModule(SharedLogicCore core) : base(core)
        {
            Register<CommandGiveCompensation>(GiveCompensation);
        }

        public bool IsCompensationGiven
        {
            get { return State.CompensationGiven; }
        }

        private void GiveCompensation(CommandGiveCompensation command)
        {
            var revenue = RevenueUtils.GetRevenueDefById(Core, Defs.ConstantSettings.CompensationRevenueId);
            if (State.CompensationGiven || revenue == null)
            {
                return;
            }
            State.CompensationGiven = true;
            Core.Context.MoneyModule.GiveRevenue(revenue);
            var cards = new List<Card>();
            if (revenue.Real > 0)
            {
                cards.Add(new Card(null, new MoneyCard { moneyType = MoneyType.HardMoney, value = revenue.Real }));
            }
            if (revenue.Ingame > 0)
            {
                cards.Add(new Card(null, null, new MoneyCard { moneyType = MoneyType.SoftMoney, value = revenue.Ingame }));
            }
            CompensationCompleted(cards);
        }
    }
}
