// Builds the analytics event names (and parameters) the trackers send for battles, purchases and transitions.
using System.Collections.Generic;
using PestelLib.Utils;
using S;

namespace Fencing
{
    public class FencingStatExtension
    {
        public List<LogModel> GetLogBattleResult(BattleStatisticsContainer container)
        {
            string result = container.IsWin ? "Win" : "Lose";
            var logs = new List<LogModel>
            {
                new LogModel
                {
                    Log = "FightResult",
                    LogDictionary = new Dictionary<string, string>
                    {
                        { "result", result },
                        { "level", container.NumberLevel.ToString() },
                        { "section", container.CampaignSection.ToString() },
                        { "style", container.StyleDef != null ? container.StyleDef.Id : string.Empty },
                        { "distance", container.GetDistanceTraveled.ToString("0.##") }
                    }
                },
                new LogModel { Log = result + "Fight_" + container.NumberLevel }
            };

            if (container.IsWin && !container.IsPassedEvent)
            {
                logs.Add(new LogModel { Log = "FirstWinFight_" + container.NumberLevel });
            }
            if (container.IsPvpSection)
            {
                logs.Add(new LogModel { Log = result + "PvpFight" });
            }
            return logs;
        }

        public string GetLogFightAction(S.BattleActionSlot slot)
        {
            return "FightAction_" + slot;
        }

        public string GetLogStartFight(int level)
        {
            return "StartFight_" + level;
        }

        public string GetStateStartFight(S.EventState eventState, int level)
        {
            return "StartFight_" + eventState + "_" + level;
        }

        public (string logReal, string logIngame) GetLogCompletedPrize(RevenueType revenueType)
        {
            return ("CompletedPrizeReal_" + revenueType, "CompletedPrizeIngame_" + revenueType);
        }

        public string GetLogBuyMoney(S.MoneyType moneyType)
        {
            return "AmountOfBuyMoney_" + moneyType;
        }

        public string GetLogTransitionEquipment(Transition transition)
        {
            return "TransitionInEquipment_" + transition;
        }

        public string GetLogTransitionStyle(Transition transition)
        {
            return "TransitionInStyle_" + transition;
        }

        public string GetLogTransitionShop(Transition transition)
        {
            return "TransitionInShop_" + transition;
        }

        public string GetLogMessageByPhase(string idMessage)
        {
            return "TutorialIntroMessage_" + idMessage;
        }
    }
}
