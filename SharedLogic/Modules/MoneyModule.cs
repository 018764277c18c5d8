// The game's shared logic: the player's money (game money, real money, tower money). The one place money changes:
// a spending that the player can't pay changes nothing and returns false. MoneyType.SoftMoney/SoftMoney is game money,
// Real/HardMoney real money, Internal tower money.
using System;
using PestelLib.SharedLogic.Defs;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class MoneyModule : SharedLogicModule
    {
        public event Action OnIngameChanged = () => { };
        public event Action OnRealChanged = () => { };
        public event Action OnTowerMoneyChanged = () => { };
        public event Action<MoneyType, int> OnBuyMoneyPackage = (type, amount) => { };
        public event Action<MoneyType, int> OnLogSpentMoney = (type, amount) => { };

        public MoneyModule(SharedLogicCore core) : base(core)
        {
            Register<CommandBuyMoney>(BuyMoney);
        }

        public int Ingame
        {
            get { return State.Ingame; }
        }

        public int Real
        {
            get { return State.Real; }
        }

        public int TowerMoney
        {
            get { return State.TowerMoney; }
        }

        public int Get(MoneyType type)
        {
            switch (type)
            {
                case MoneyType.SoftMoney:
                    return State.Ingame;
                case MoneyType.HardMoney:
                    return State.Real;
                default:
                    return State.TowerMoney;
            }
        }

        public bool CanSpend(MoneyType type, int amount)
        {
            return amount <= 0 || Get(type) >= amount;
        }

        // Takes the amount; false (and nothing changes) when the player has less.
        public bool Spend(MoneyType type, int amount)
        {
            if (amount <= 0)
            {
                return true;
            }
            if (!CanSpend(type, amount))
            {
                Log("Not enough " + type + ": " + Get(type) + " < " + amount);
                return false;
            }
            Change(type, -amount);
            OnLogSpentMoney(type, amount);
            return true;
        }

        // Takes the three prices at once, or nothing when any of them can't be paid.
        public bool Spend(int ingame, int real, int tower)
        {
            if (!CanSpend(MoneyType.SoftMoney, ingame) || !CanSpend(MoneyType.HardMoney, real) || !CanSpend(MoneyType.Internal, tower))
            {
                Log("Not enough money for " + ingame + "/" + real + "/" + tower);
                return false;
            }
            Spend(MoneyType.SoftMoney, ingame);
            Spend(MoneyType.HardMoney, real);
            Spend(MoneyType.Internal, tower);
            return true;
        }

        public void Add(MoneyType type, int amount)
        {
            if (amount <= 0)
            {
                return;
            }
            if (type == MoneyType.SoftMoney)
            {
                State.TotalMoneyEarned += amount;
            }
            Change(type, amount);
        }

        // Gives a revenue: its money and experience, the locker it opens and the property it gives.
        public void GiveRevenue(RevenueDef revenue)
        {
            if (revenue == null)
            {
                return;
            }
            Add(MoneyType.SoftMoney, revenue.Ingame);
            Add(MoneyType.HardMoney, revenue.Real);
            Add(MoneyType.Internal, revenue.TowerMoney);
            State.Experience += Math.Max(0, revenue.Exp);
            if (!string.IsNullOrEmpty(revenue.LockerId))
            {
                Core.Context.LockerModule.Unlock(revenue.LockerId);
            }
            if (!string.IsNullOrEmpty(revenue.PropertyId))
            {
                Core.Context.PropertyModule.GiveProperty(revenue.PropertyId);
            }
        }

        // A bank card: a game money pack is paid with real money (its price); a real money pack is paid in the store.
        private void BuyMoney(CommandBuyMoney command)
        {
            var def = Defs.BankCards.Find(x => x.Id == command.PacketId);
            if (def == null)
            {
                Log("CommandBuyMoney: no bank card " + command.PacketId);
                return;
            }
            var type = def.MoneyType;
            var price = (int) Math.Ceiling(def.Price);
            if (type == MoneyType.SoftMoney && !Spend(MoneyType.HardMoney, price))
            {
                return;
            }
            Add(type, def.Amount);
            OnBuyMoneyPackage(type, price);
        }

        private void Change(MoneyType type, int delta)
        {
            switch (type)
            {
                case MoneyType.SoftMoney:
                    State.Ingame += delta;
                    OnIngameChanged();
                    break;
                case MoneyType.HardMoney:
                    State.Real += delta;
                    OnRealChanged();
                    break;
                default:
                    State.TowerMoney += delta;
                    OnTowerMoneyChanged();
                    break;
            }
        }
    }
}
