// The game's analytics entry point (bound to IFencingStats): hands every event on to each tracker in the scene.
using System;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class FencingStats : MonoBehaviour, IFencingStats
    {
        private FencingStatsBase[] _trackers;

        // The tracker the start registers (MyTrackerFencingStats, TaskInitDependencyInjection) is made with the entry point.
        private void Awake()
        {
            ContainerHolder.Container.Resolve<MyTrackerFencingStats>();
        }

        private void Forward(Action<FencingStatsBase> log)
        {
            if (_trackers == null || _trackers.Length == 0)
            {
                _trackers = FindObjectsOfType<FencingStatsBase>();
            }

            foreach (FencingStatsBase tracker in _trackers)
            {
                if (tracker != null)
                {
                    log(tracker);
                }
            }
        }

        public void OnLogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId)
        {
            Forward(s => s.OnLogPayment(productName, productId, quantity, price, currency, transactionId));
        }

        public void LogFightResult(BattleStatisticsContainer container)
        {
            Forward(s => s.LogFightResult(container));
        }

        public void LogChangeEquipment()
        {
            Forward(s => s.LogChangeEquipment());
        }

        public void LogFightTimer(bool isStart)
        {
            Forward(s => s.LogFightTimer(isStart));
        }

        public void LogFightAction(S.BattleActionSlot slot)
        {
            Forward(s => s.LogFightAction(slot));
        }

        public void LogStartFight(CampaignLevelState levelState)
        {
            Forward(s => s.LogStartFight(levelState));
        }

        public void LogCompletedMission()
        {
            Forward(s => s.LogCompletedMission());
        }

        public void LogAmountOfFightTournament()
        {
            Forward(s => s.LogAmountOfFightTournament());
        }

        public void LogGetPrize(RevenueType revenueType, PestelLib.SharedLogic.Defs.RevenueDef revenueDef)
        {
            Forward(s => s.LogGetPrize(revenueType, revenueDef));
        }

        public void LogPurchaseCard(int price)
        {
            Forward(s => s.LogPurchaseCard(price));
        }

        public void LogBuyCardPackage(PestelLib.SharedLogic.Defs.CardPackageDef packageDef)
        {
            Forward(s => s.LogBuyCardPackage(packageDef));
        }

        public void LogBuyStyle()
        {
            Forward(s => s.LogBuyStyle());
        }

        public void LogUpdatedShopCards()
        {
            Forward(s => s.LogUpdatedShopCards());
        }

        public void LogTransitionInEquipment(Transition transition)
        {
            Forward(s => s.LogTransitionInEquipment(transition));
        }

        public void LogTransitionInStyle(Transition transition)
        {
            Forward(s => s.LogTransitionInStyle(transition));
        }

        public void LogTransitionInShop(Transition transition)
        {
            Forward(s => s.LogTransitionInShop(transition));
        }

        public void LogStartFeatureTutorial()
        {
            Forward(s => s.LogStartFeatureTutorial());
        }

        public void LogFinishFeatureTutorial()
        {
            Forward(s => s.LogFinishFeatureTutorial());
        }

        public void LogStartSecondFight()
        {
            Forward(s => s.LogStartSecondFight());
        }

        public void LogPolicyPopupOpenend()
        {
            Forward(s => s.LogPolicyPopupOpenend());
        }

        public void LogAcceptPolicy()
        {
            Forward(s => s.LogAcceptPolicy());
        }

        public void LogStartTutorialIntro()
        {
            Forward(s => s.LogStartTutorialIntro());
        }

        public void LogMessagesByTutorialIntro(string idMessage)
        {
            Forward(s => s.LogMessagesByTutorialIntro(idMessage));
        }

        public void LogTutorialBasicShowMessage(S.CampaignEventType eventType, string idText, bool isType, int currentRepeats)
        {
            Forward(s => s.LogTutorialBasicShowMessage(eventType, idText, isType, currentRepeats));
        }

        public void LogEnterRegistartionScreen()
        {
            Forward(s => s.LogEnterRegistartionScreen());
        }

        public void LogShowInputNameField()
        {
            Forward(s => s.LogShowInputNameField());
        }

        public void LogHideInputNameField()
        {
            Forward(s => s.LogHideInputNameField());
        }

        public void LogPlayerId(int playerId)
        {
            Forward(s => s.LogPlayerId(playerId));
        }

        public void LogGoToMenuByTutorial()
        {
            Forward(s => s.LogGoToMenuByTutorial());
        }

        public void LogGoToCampaignByTutorial()
        {
            Forward(s => s.LogGoToCampaignByTutorial());
        }

        public void LogFirstEquipedByTutorial()
        {
            Forward(s => s.LogFirstEquipedByTutorial());
        }

        public void LogTransitionInShopByTutorial()
        {
            Forward(s => s.LogTransitionInShopByTutorial());
        }

        public void LogEquipLightning()
        {
            Forward(s => s.LogEquipLightning());
        }

        public void LogBonusDeparture()
        {
            Forward(s => s.LogBonusDeparture());
        }

        public void LogTransitionStyleByTutorial()
        {
            Forward(s => s.LogTransitionStyleByTutorial());
        }
    }
}
