// The game's shared logic: the player's money (game money, real money, tower money).
using System;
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
    }
}
