// The game's shared logic: daily rewards: one claim a day (UTC); days claimed one after another go through the rewards
// in turn (after the last, from the first again), a day missed starts again from the first.
using System;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class DailyRewardsModule : SharedLogicModule
    {
        public event Action<RevenueDef> OnDailyRewardGiven = revenue => { };

        public DailyRewardsModule(SharedLogicCore core) : base(core)
        {
            Register<CommandClaimDailyReward>(c => Claim(DateTime.UtcNow));
            Register<CommandDebugDailyReward>(c => State.DailyRewardTimestamp = DateTime.UtcNow.AddDays(-1).Ticks);
        }

        // The day the reward is (or was, when claimed today) given for.
        public int GetCurrentDay()
        {
            return GetCurrentDay(DateTime.UtcNow);
        }

        public int GetCurrentDay(DateTime now)
        {
            if (State.DailyRewardDay <= 0)
            {
                return 1;
            }
            var days = (now.Date - new DateTime(State.DailyRewardTimestamp, DateTimeKind.Utc).Date).Days;
            if (days <= 0)
            {
                return State.DailyRewardDay;
            }
            if (days > 1 || State.DailyRewardDay >= Defs.DailyRewards.Count)
            {
                return 1;
            }
            return State.DailyRewardDay + 1;
        }

        public bool CanClaim(DateTime now)
        {
            return State.DailyRewardDay <= 0 || (now.Date - new DateTime(State.DailyRewardTimestamp, DateTimeKind.Utc).Date).Days > 0;
        }

        private void Claim(DateTime now)
        {
            if (!CanClaim(now))
            {
                Log("CommandClaimDailyReward: claimed today already");
                return;
            }
            var day = GetCurrentDay(now);
            var def = Defs.DailyRewards.Find(x => x.Day == day);
            var revenue = def != null ? RevenueUtils.GetRevenueDefById(Core, def.RevenueId) : null;
            if (revenue == null)
            {
                Log("CommandClaimDailyReward: no reward for day " + day);
                return;
            }
            State.DailyRewardDay = day;
            State.DailyRewardTimestamp = now.Ticks;
            Core.Context.MoneyModule.GiveRevenue(revenue);
            OnDailyRewardGiven(revenue);
        }
    }
}
