// The game's shared logic: the tower energy (tokens): one token comes back every EnergyRestoreSeconds up to MaxEnergy;
// an ad gives EnergyForAd tokens once every EnergyAdRestoreSeconds; a full tank costs RefillCost real money.
using System;
using PestelLib.SharedLogic.Entities;
using PestelLib.SharedLogic.Utils;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class EnergyModule : SharedLogicModule
    {
        public EnergyModule(SharedLogicCore core) : base(core)
        {
            Register<CommandEnergyBuyFull>(c => BuyFull(DateTime.UtcNow));
            Register<CommandHasSpendEnergySet>(c => State.HasSpentEnergy = c.value);
        }

        public int MaxEnergy
        {
            get { return Defs.ConstantSettings.MaxEnergy; }
        }

        public bool HasSpentEnergy
        {
            get { return State.HasSpentEnergy; }
        }

        private long RestoreTicks
        {
            get { return Math.Max(1, Defs.ConstantSettings.EnergyRestoreSeconds) * TimeSpan.TicksPerSecond; }
        }

        public int Amount(DateTime now)
        {
            if (State.Energy >= MaxEnergy)
            {
                return State.Energy;
            }
            var restored = Math.Max(0, now.Ticks - State.EnergyTimestamp) / RestoreTicks;
            return (int) Math.Min(MaxEnergy, State.Energy + restored);
        }

        public int GetEnergyTockensAmount(DateTime now)
        {
            return Amount(now);
        }

        public bool IsFullEnergy(DateTime now)
        {
            return Amount(now) >= MaxEnergy;
        }

        // Until the next token.
        public TimeSpan TimeToRefill(DateTime now)
        {
            if (IsFullEnergy(now))
            {
                return TimeSpan.Zero;
            }
            return TimeSpan.FromTicks(RestoreTicks - Math.Max(0, now.Ticks - State.EnergyTimestamp) % RestoreTicks);
        }

        public TimeSpan TimeToFullTank(DateTime now)
        {
            if (IsFullEnergy(now))
            {
                return TimeSpan.Zero;
            }
            return TimeToRefill(now) + TimeSpan.FromTicks(RestoreTicks * (MaxEnergy - Amount(now) - 1));
        }

        public string TimeToRefillText(DateTime now)
        {
            return TimeToRefill(now).ToDaysPrettyString(new TimerContainer());
        }

        // An ad can give energy now.
        public bool IsAdRestore(DateTime now)
        {
            return now.Ticks >= State.EnergyAdTimestamp + Defs.ConstantSettings.EnergyAdRestoreSeconds * TimeSpan.TicksPerSecond;
        }

        public string TimeToRefillAddText(DateTime now)
        {
            var left = State.EnergyAdTimestamp + Defs.ConstantSettings.EnergyAdRestoreSeconds * TimeSpan.TicksPerSecond - now.Ticks;
            return TimeSpan.FromTicks(Math.Max(0, left)).ToDaysPrettyString(new TimerContainer());
        }

        // Takes one token (a tower battle); false when there is none.
        public bool Spend(DateTime now)
        {
            Settle(now);
            if (State.Energy <= 0)
            {
                return false;
            }
            if (State.Energy >= MaxEnergy)
            {
                State.EnergyTimestamp = now.Ticks;
            }
            State.Energy--;
            State.HasSpentEnergy = true;
            return true;
        }

        // Gives tokens (up to the maximum).
        public void Add(int amount, DateTime now)
        {
            Settle(now);
            State.Energy = Math.Min(MaxEnergy, State.Energy + Math.Max(0, amount));
            if (State.Energy >= MaxEnergy)
            {
                State.EnergyTimestamp = now.Ticks;
            }
        }

        // A watched ad gives EnergyForAd tokens when the ad is ready; false otherwise.
        public bool RestoreByAd(DateTime now)
        {
            if (!IsAdRestore(now))
            {
                return false;
            }
            Add(Defs.ConstantSettings.EnergyForAd, now);
            State.EnergyAdTimestamp = now.Ticks;
            return true;
        }

        // A full tank for RefillCost real money; a full tank is not bought again, and a refill that can't be paid changes nothing.
        private void BuyFull(DateTime now)
        {
            if (IsFullEnergy(now) || !Core.Context.MoneyModule.Spend(MoneyType.HardMoney, Defs.ConstantSettings.RefillCost))
            {
                return;
            }
            State.Energy = MaxEnergy;
            State.EnergyTimestamp = now.Ticks;
        }

        // Counts the tokens come back since the last count into the state.
        private void Settle(DateTime now)
        {
            if (State.Energy >= MaxEnergy)
            {
                return;
            }
            var restored = Math.Max(0, now.Ticks - State.EnergyTimestamp) / RestoreTicks;
            if (State.Energy + restored >= MaxEnergy)
            {
                State.Energy = MaxEnergy;
                State.EnergyTimestamp = now.Ticks;
                return;
            }
            State.Energy += (int) restored;
            State.EnergyTimestamp += restored * RestoreTicks;
        }
    }
}
